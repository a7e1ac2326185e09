/*
 * Guide page: the back button closes it, and Awake requests the easy-operation list and passes the
 * parsed data to GuideUIInit on the scroll view. A failed request is ignored and the list stays
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

using QuateDor.ZHouse.Unity;
using UIControl;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;

public class NoviceTutorial : ZHouseUIPage
{
    public NoviceTutorial():base( UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/NoviceTutorial";
    }
    public override void Awake(GameObject go)
    {

        gameObject.transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();
        });
        HttpManager.RequestGet(RequestType.EasyOperationList, (response) =>
        {
            if (response.Code == HttpRequestStates.RequestSuccess)
            {
                GuideClass m_houselist = JsonUtility.FromJson<GuideClass>(response.Data);
                transform.Find("MeuUIPos/Scroll View").GetComponent<GuideUIInit>().Init(m_houselist.data);
            }
        });
    }
    /// <summary>
    /// The page object is destroyed on every Hide, after the base hide logic has run.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        GameObject.Destroy(gameObject);
    }
}
