/*
 * Confirmation dialog for logging out, opened in NeedBack mode. The cancel button only closes the
 * dialog. The confirm button first closes the Bluetooth connection held by the BlueToothDataCall
 * component on the scene object Init/BlueCall, then posts a logout request built from the stored
 * user info and this device's model and identifier. Only a successful response clears the stored
 * user and replaces the open pages with HomePage.
 */
using System;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Quit : ZHouseUIPage
{
    public Quit() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/Quit";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ClosePage();
        });

        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(delegate {
            // The object is looked up by path on each click, and the Bluetooth link is closed
            // before the logout request is sent, so it stays closed whatever the request returns.
            GameObject.Find("Init/BlueCall").GetComponent<BlueToothDataCall>().closeConning();
            LoginOutPushInfo();
        });
    }

    public override void Refresh()
    {
    }

    public void LoginOutPushInfo()
    {
        LoginOutInfo loginOut = new LoginOutInfo();
        loginOut.userId = ZHousePlayfabsDataClass.userInfoReturn().id;
        loginOut.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        loginOut.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        loginOut.deviceInfo = SystemInfo.deviceModel;
        loginOut.deviceId = SystemInfo.deviceUniqueIdentifier;

        // On any non-success response nothing is cleared and the dialog stays open.
        HttpManager.RequestPost(RequestType.API_Out_Login, JsonUtility.ToJson(loginOut), response =>{
            if(response.Code == HttpRequestStates.Success )
            {
                // The stored user is cleared first; then this dialog, PersonalCenter and MainScene
                // are closed, CloseWithGam is applied to MainScene, and HomePage is shown last.
                ZHousePlayfabsDataClass.userInfoQuit();
                UIControl.UIPage.ClosePage();
                UIControl.UIPage.ClosePage<PersonalCenter>();
                UIControl.UIPage.ClosePage<MainScene>();
                UIControl.UIPage.CloseWithGam<MainScene>();
                UIControl.UIPage.ShowPage<HomePage>();
            }
        });
    }

    public override void Hide()
    {
        base.Hide();
        UnityEngine.Object.Destroy(gameObject);
    }

}
