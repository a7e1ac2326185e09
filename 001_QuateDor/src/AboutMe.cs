/*
 * About page that hides other pages: the back button closes it, and the phone icon hands a tel:
 * URL to the OS, which opens the dialer for the support hotline; Hide destroys the page object
 * rather than keeping it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;

public class AboutMe : ZHouseUIPage
{
    public AboutMe() :
       base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/AboutMe";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("topBar/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();
        });
        transform.Find("Bottom/PhoneIco").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL("tel:4000000000");
        });
    }

    public override void Hide()
    {
        Destroy(gameObject);
    }
}
