/*
 * Start page that opens with HideOther mode and loads the HomePage prefab. Awake wires its two
 * buttons: one opens the Login page and the other opens the Register page. Refresh is empty, so
 * the page keeps no state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;
/// <summary>
/// 系统启动主页
/// </summary>
public class HomePage : ZHouseUIPage
{
    public HomePage() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/HomePage";
    }
    bool IsLegalPhone=true;
    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("LoginButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ShowPage<Login>();
        });
        gameObject.transform.Find("RegiterButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ShowPage<Register>();
        });
    }
    public override void Refresh()
    {
    }
}
