/*
 * Confirmation dialog for clearing cached files: Sure calls FileCache.DelUserAllFileCache(true)
 * and leaves the dialog open, while Off closes it. Hide runs the base hide and then destroys the
 * page object.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;

public class ClearCache : ZHouseUIPage
{
    userInfoChangeRequestClass m_userInfoChange;
    public ClearCache() :
       base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/ClearCache";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();
        });
        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            FileCache.DelUserAllFileCache(true);
        });
    }

    public override void Refresh()
    {

    }

    public override void Hide()
    {
        base.Hide();
        Destroy(gameObject);
    }
}
