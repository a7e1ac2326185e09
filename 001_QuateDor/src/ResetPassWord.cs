/*
 * 修改密码页：登录页和个人中心打开它，登录或注册成功后关闭。
 * 与注册页同样输入手机号（须已注册）、验证码和新密码，提交后回到打开它的页面。
 */
using System.Collections.Generic;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class ResetPassWord : ZHouseUIPage
{
    /// <summary>
    /// Last phone checked with the server. An unchanged number is not checked again when editing
    /// ends.
    /// </summary>
    public string oldPhone = string.Empty;
    /// <summary>
    /// Set true as soon as the format passes, before the server reply. The send and submit steps
    /// therefore also require HaveTheUser.
    /// </summary>
    private bool IsLegalPhone = false;
    private bool IsLegalPassWord = false;
    private bool IsLegalVerifiNo = false;
    private bool HaveTheUser = false;
    /// <summary>
    /// Code generated on the client and sent to the server. The typed code is compared against it.
    /// It is reset to 0 when the phone changes or sending fails.
    /// </summary>
    private int VailfyNo;
    private GameObject Vailfy_btn; //验证码按钮

    public ResetPassWord() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/ResetPassWord";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().onEndEdit.AddListener(InputPhoneOnEndEdit);
        gameObject.transform.Find("InputFieldPassword").GetComponent<InputField>().onEndEdit.AddListener(InputPassWordOnEndEdit);
        gameObject.transform.Find("InputFieldVerificationCode").GetComponent<InputField>().onEndEdit.AddListener(InputVailfyNoOnEndEdit);

        gameObject.transform.Find("ResetButton").GetComponent<Button>().onClick.AddListener(delegate {
            ResetButton();
        });

        gameObject.transform.Find("back/BackBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIPage.ClosePage();
        });

        //验证码
        Vailfy_btn = gameObject.transform.Find("CreatVerifyNo/getVerNumber").gameObject;
        Vailfy_btn.GetComponent<Button>().onClick.AddListener(delegate {
            SendVerifyNo();
        });

        //倒计时文本
        gameObject.transform.Find("CreatVerifyNo/TimeCount").gameObject.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
        // The page object is destroyed on hide, so opening the page again loads the prefab afresh.
        Destroy(gameObject);
    }

    #region
    /// <summary>
    /// 输入手机号
    /// </summary>
    private void InputPhoneOnEndEdit(string currentInputString)
    {
        if (FuntionClass.Verify_mobile(currentInputString) != null)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
            // A bad number greys the code button. SendVerifyNo also refuses while IsLegalPhone is
            // false.
            Vailfy_btn.GetComponent<Text>().color = new Color(0.93333334f, 0.93333334f, 0.93333334f);
            IsLegalPhone = false;
        }
        else if (oldPhone != currentInputString)
        {
            CheckPhone(currentInputString);
            oldPhone = currentInputString;
            IsLegalPhone = true;
        }
    }

    /// <summary>
    /// 检测号码是否已注册
    /// </summary>
    private void CheckPhone(string phone)
    {
        List<HttpGetParams> get_data = new List<HttpGetParams>()
        {
            new HttpGetParams("phone", phone)
        };

        // Only a success code is handled. On any other code HaveTheUser keeps its last value.
        HttpManager.RequestGet(RequestType.API_Check_User_Phone, response => {
            if (response.Code == HttpRequestStates.Success)
            {
                HaveTheUser = JsonUtility.FromJson<userBaseClass>(response.Data).data;
                if (!HaveTheUser)
                {
                    UIPage.ShowPage<DebugShow>("该手机号码未注册");
                }
                else
                {
                    // A registered number clears any earlier code, countdown and typed code, and
                    // highlights the code button.
                    VailfyNo = 0;
                    transform.Find("CreatVerifyNo").GetComponent<RunTimeText>().CancalRun();
                    gameObject.transform.Find("InputFieldVerificationCode").GetComponent<InputField>().text = string.Empty;
                    Vailfy_btn.GetComponent<Text>().color = new Color(0.9647059f, 0.6509804f, 0.44313726f);
                }
            }
        }, get_data);
    }

    /// <summary>
    /// 输入新密码
    /// </summary>
    private void InputPassWordOnEndEdit(string currentInputString)
    {
        IsLegalPassWord = FuntionClass.Verify_PassWord(currentInputString) == null;
        if (!IsLegalPassWord)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.PassWordLength));
        }
    }

    /// <summary>
    /// 接收验证码
    /// </summary>
    private void InputVailfyNoOnEndEdit(string currentInputString)
    {
        // Valid only when non-empty and equal to the code last generated by SendVerifyNo.
        IsLegalVerifiNo = currentInputString != string.Empty && currentInputString == VailfyNo.ToString();
        if (currentInputString == string.Empty)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoNull));
        }
        else if (!IsLegalVerifiNo)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        }
    }

    /// <summary>
    /// 发送验证码
    /// </summary>
    private void SendVerifyNo()
    {
        // Silently does nothing until the phone passes format and is confirmed registered.
        if (!IsLegalPhone || !HaveTheUser)
        {
            return;
        }
        var data = new userSendVerificationRequestClass();
        data.phone = gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().text;
        // The code is stored before the request, so the user can type it while the request is
        // pending.
        data.verificationCode = VailfyNo = FuntionClass.CreatVedrifyNo();
        // The type value means "reset password".
        data.verificationCodeType = "重置密码";
        data.ip = Network.player.ipAddress;

        HttpManager.RequestPost(RequestType.API_SendVerificationCode, JsonUtility.ToJson(data), response =>
        {
            if (response.Code == HttpRequestStates.Success)
            {
                if (JsonUtility.FromJson<userBaseClass>(response.Data).data)
                {
                    // The countdown starts only when the server reports the code was sent.
                    transform.Find("CreatVerifyNo").GetComponent<RunTimeText>().init();
                }
                else
                {
                    UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoFail));
                    VailfyNo = 0;
                }
            }
        });
    }
    #endregion

    /// <summary>
    /// 确认修改按钮
    /// </summary>
    private void ResetButton()
    {
        // Checks run in order phone, password, code, and only the first failure is shown.
        if (!IsLegalPhone || !HaveTheUser)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
        }
        else if (!IsLegalPassWord)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.PassWordLength));
        }
        else if (!IsLegalVerifiNo)
        {
            UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        }
        else
        {
            UserResetPassWord();
        }
    }

    /// <summary>
    /// 修改密码事件
    /// </summary>
    private void UserResetPassWord()
    {
        var data = new userRequestClass();
        data.phone = gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().text;
        data.password = gameObject.transform.Find("InputFieldPassword").GetComponent<InputField>().text;
        data.source = URLManager.source;
        data.ip = Network.player.ipAddress;
        data.deviceId = SystemInfo.deviceUniqueIdentifier;
        data.deviceInfo = SystemInfo.deviceModel;

        HttpManager.RequestPost(RequestType.API_ResetPassWord, JsonUtility.ToJson(data), response =>
        {
            // The page closes only when both the transport and the server's data flag succeed. The
            // message reads "password changed successfully".
            if (response.Code == HttpRequestStates.Success && JsonUtility.FromJson<userBaseClass>(response.Data).data)
            {
                UIPage.ClosePage<ResetPassWord>();
                UIPage.ShowPage<DebugShow>("密码修改成功");
            }
            else
            {
                UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.ResetPassWordFail));
            }
        });
    }
}
