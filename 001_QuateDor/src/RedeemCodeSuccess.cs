/*
 * Success page shown after a code is redeemed. Refresh takes the returned code info, calls
 * DestoryGam for MainScene and writes the new label into the stored user info. Its button then
 * closes this page and RedeemCode and shows MainScene.
 */
using System;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RedeemCodeSuccess : ZHouseUIPage
{
    private userInfoChangeRequestClass m_userInfoChange;

    public RedeemCodeSuccess() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/RedeemCodeSuccess";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("groupUI/Button").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ClosePage();
            UIControl.UIPage.ClosePage<RedeemCode>();
            UIControl.UIPage.ShowPage<MainScene>();
        });
    }

    public override void Refresh()
    {
        // With no data nothing is saved. Otherwise data is read as an ActiveCodeInfoReturnClass,
        // and only its label is copied into the saved user info.
        if(data != null)
        {
            UIControl.UIPage.DestoryGam<MainScene>();
            ActiveCodeInfoReturnClass returnText = data as ActiveCodeInfoReturnClass;
            userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
            userInfo.label = returnText.label;
            ZHousePlayfabsDataClass.userInfoSave(userInfo);
        }
    }

    public override void Hide()
    {
        base.Hide();
        UnityEngine.Object.Destroy(gameObject);
    }
    

}
