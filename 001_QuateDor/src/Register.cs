/*
 * Sign-up page driven by end-of-edit events on the phone, password and verification-code fields.
 * Each handler sets a flag, and RegisterButton submits only when all three are set, otherwise
 * showing the first failing reason. A phone is checked with the server once per change, and only a
 * reply saying it is unused clears HaveTheUser. SendVerifyNo needs that before it generates a code
 * on the device, posts it and starts the countdown. On successful registration the user info is
 * saved, an empty local table is ensured, and the login-related pages are replaced by MainScene.
 */
using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Register : ZHouseUIPage
{
    /// <summary>
    /// Last phone sent to CheckPhone; re-entering the same number skips a repeat server check.
    /// </summary>
    public string oldPhone = string.Empty;
    private bool IsLegalPhone = false;
    private bool IsLegalPassWord = false;
    private bool IsLegalVerifiNo = false;
    /// <summary>
    /// Starts true so that no code can be sent until CheckPhone reports the phone as unused.
    /// </summary>
    private bool HaveTheUser = true;
    private GameObject TimeLabel;
    /// <summary>
    /// Code the user must type back; 0 means no code is valid, whether none was sent, CheckPhone
    /// reset it or the server rejected it.
    /// </summary>
    private int VailfyNo;
    private float sumTime = 60;
    private GameObject Vailfy_btn; //验证码按钮

    public Register() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/Register";

    }

    public override void Awake(GameObject go)
    {
        //清除之前登陆的用户
        ZHousePlayfabsDataClass.TokenSave(null);

        // The three inputs are validated only on end edit, so their flags change when editing
        // ends, not per keystroke.
        gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().onEndEdit.AddListener(InputPhoneOnEndEdit);
        gameObject.transform.Find("InputFieldPassword").GetComponent<InputField>().onEndEdit.AddListener(InputPassWordOnEndEdit);
        gameObject.transform.Find("InputFieldVerificationCode").GetComponent<InputField>().onEndEdit.AddListener(InputVailfyNoOnEndEdit);

        gameObject.transform.Find("RegisterButton").GetComponent<Button>().onClick.AddListener(delegate {
            RegisterButton();
        });

        gameObject.transform.Find("back/BackBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ClosePage();
        });

        gameObject.transform.Find("LoginBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ShowPage<Login>();
        });

        //验证码
        Vailfy_btn = gameObject.transform.Find("CreatVerifyNo/getVerNumber").gameObject;
        Vailfy_btn.GetComponent<Button>().onClick.AddListener(delegate {
            SendVerifyNo();
        });

        //倒计时文本
        TimeLabel = gameObject.transform.Find("CreatVerifyNo/TimeCount").gameObject;
        // The countdown label stays hidden until it is used.
        TimeLabel.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
        UnityEngine.Object.Destroy(gameObject);
    }

    #region
    /// <summary>
    /// 输入手机号
    /// </summary>
    /// <param name="currentInputString"></param>
    private void InputPhoneOnEndEdit(string currentInputString)
    {
        // Verify_mobile returns null for a valid number. Any other result greys the send-code text
        // and marks the phone illegal.
        string outTip = FuntionClass.Verify_mobile(currentInputString);
        if (outTip != null)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
            Vailfy_btn.GetComponent<Text>().color = new Color(0.93333334f, 0.93333334f, 0.93333334f);
            IsLegalPhone = false;

        } else {
            // IsLegalPhone becomes true at once, before CheckPhone answers; sending a code still
            // waits on HaveTheUser.
            if (oldPhone == currentInputString)
            { 
                IsLegalPhone = true;
            }else
            {
                CheckPhone(currentInputString);
                // oldPhone is recorded after the check is started, so the same number is not
                // checked again.
                oldPhone = currentInputString;
                IsLegalPhone = true;
            }
            
        }
    }

    /// <summary>
    /// 检测号码是否可用
    /// </summary>
    /// <param name="phone"></param>
    private void CheckPhone(string phone)
    {
        List<HttpGetParams> get_data = new List<HttpGetParams>()
        {
            new HttpGetParams("phone", phone)
        };

        HttpManager.RequestGet(RequestType.API_Check_User_Phone, response =>{
            if (response.Code == HttpRequestStates.Success)
            {
                userBaseClass userArray = JsonUtility.FromJson<userBaseClass>(response.Data);
                // data true means the phone is already registered. HaveTheUser is then true, which
                // keeps SendVerifyNo from sending.
                if (userArray.data)
                {
                    UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.HaveTheUser));
                    HaveTheUser = true;
                } else
                {
                    // For an unused number any earlier code is voided: VailfyNo goes to 0, the
                    // countdown is cancelled, the typed code is cleared and its flag reset. A code
                    // sent for a previous number therefore cannot be reused, and the send text
                    // turns orange.
                    VailfyNo = 0;
                    transform.Find("CreatVerifyNo").GetComponent<RunTimeText>().CancalRun();
                    gameObject.transform.Find("InputFieldVerificationCode").GetComponent<InputField>().text = string.Empty;
                    IsLegalVerifiNo = false;
                    HaveTheUser = false;
                    Vailfy_btn.GetComponent<Text>().color = new Color(0.9647059f, 0.6509804f, 0.44313726f);
                }

            }

        }, get_data);
    }

    /// <summary>
    /// 输入密码
    /// </summary>
    /// <param name="currentInputString"></param>
    private void InputPassWordOnEndEdit(string currentInputString)
    {
        // Verify_PassWord returns null when the password is acceptable.
        string outTip = FuntionClass.Verify_PassWord(currentInputString);
        if (outTip != null)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.PassWordLength));
            IsLegalPassWord = false;
        } else
        {
            IsLegalPassWord = true;
        }
    }

    /// <summary>
    /// 接收验证码
    /// </summary>
    /// <param name="currentInputString"></param>
    private void InputVailfyNoOnEndEdit(string currentInputString)
    {
        if (currentInputString == string.Empty)
        {
            IsLegalVerifiNo = false;
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoNull));
        }
        else if (VailfyNo == 0 || currentInputString != VailfyNo.ToString())
        {
            IsLegalVerifiNo = false;
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        }
        else
        {
            IsLegalVerifiNo = true;
        }
    }

    /// <summary>
    /// 发送验证码
    /// </summary>
    private void SendVerifyNo()
    {
        // Does nothing when the phone is invalid or not yet cleared by CheckPhone.
        if (IsLegalPhone)
        {
            if (HaveTheUser == true)
            {
                return;
            }
            SendVerifcation();
        }
    }

    private void SendVerifcation()
    {
        var data = new userSendVerificationRequestClass();
        data.phone = gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().text;
        // The code is generated on the device and stored in VailfyNo before the request, so it
        // stays set if the HTTP request itself fails.
        data.verificationCode = VailfyNo = FuntionClass.CreatVedrifyNo();
        data.verificationCodeType = "注册用户";
        data.ip = Network.player.ipAddress;

        HttpManager.RequestPost(RequestType.API_SendVerificationCode, JsonUtility.ToJson(data), response =>
        {
            if (response.Code == HttpRequestStates.Success)
            {
                userBaseClass vaily = JsonUtility.FromJson<userBaseClass>(response.Data);

                // If the server accepts, the RunTimeText countdown starts; a rejection voids the
                // code by resetting VailfyNo to 0.
                if (vaily.data == true)
                {
                    transform.Find("CreatVerifyNo").GetComponent<RunTimeText>().init();
                }
                else
                {
                    UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoFail));
                    VailfyNo = 0;
                }
            }
        });
    }

    #endregion

    /// <summary>
    /// 注册按钮
    /// </summary>
    private void RegisterButton()
    {
        // Checks run in the order phone, password, code, and only the first failure is shown.
        if (!IsLegalPhone) {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
        } else if (!IsLegalPassWord) {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.PassWordLength));
        } else if(!IsLegalVerifiNo)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        }
        else
        {
            UserRegister();
        }
    }

    /// <summary>
    /// 用户注册事件
    /// </summary>
    private void UserRegister()
    {
        //post方式上传服务器
        var data = new userRegisterRequestClass();
        data.phone = gameObject.transform.Find("InputFieldphone").GetComponent<InputField>().text;
        data.password = gameObject.transform.Find("InputFieldPassword").GetComponent<InputField>().text;
        // The company field is sent as typed and has no flag of its own.
        data.companyName = gameObject.transform.Find("InputFieldcompany").GetComponent<InputField>().text;
        data.ip = Network.player.ipAddress;
        data.source = URLManager.source;
        data.deviceId = SystemInfo.deviceUniqueIdentifier;
        data.deviceInfo = SystemInfo.deviceModel;


        HttpManager.RequestPost(RequestType.API_AddUser, JsonUtility.ToJson(data), response => {

            if (response.Code == HttpRequestStates.Success)
            {
                userRegisterClass userInfoSave = JsonUtility.FromJson<userRegisterClass>(response.Data);

                // A reply with a null id counts as a failed registration even though the HTTP
                // request succeeded.
                if (userInfoSave.data.id == null)
                {
                    UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.RegisterFail));
                }
                else
                {
                    UIControl.UIPage.ShowPage<DebugShow>("注册成功");
                    // The user info is saved and the local table ensured before any page is closed
                    // or MainScene shown.
                    ZHousePlayfabsDataClass.userInfoSave(userInfoSave.data); //保存自己的信息
                    CreatNullDb();
                    //先关闭自己
                    UIControl.UIPage.ClosePage<Login>();
                    UIControl.UIPage.ClosePage<Register>();
                    UIControl.UIPage.ClosePage<HomePage>();
                    UIControl.UIPage.ClosePage<ResetPassWord>();

                    UIControl.UIPage.ShowPage<MainScene>();
                }
            }
        });
    }

    /// <summary>
    /// 创建空数据表
    /// </summary>
    void CreatNullDb()
    {
        // Opens houselistData.db, creates the houselistData table only if it is missing, then
        // closes the connection; existing rows are left as they are.
        DataService ds = new DataService("houselistData.db");
        var flag = ds.TableExist<houselistData>(); //校验是否有数据表

        if (!flag)
        {
            ds.CreateTable<houselistData>();
        }

        ds.CloseDB();
    }

}
