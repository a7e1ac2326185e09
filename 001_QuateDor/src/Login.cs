/*
 * Login page. The phone number is checked when editing ends, the password must not be empty, and
 * the login request is then sent. A successful reply has one of three outcomes. A null id shows a
 * no-user message. An empty id opens a company-name panel, which posts the company and then
 * continues. Any other id stores the user, downloads the avatar, makes sure the local house table
 * exists, closes the sign-in pages and opens the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Net;

public class Login : ZHouseUIPage
{

    /// <summary>
    /// Company-name panel. It is opened only when the login reply carries an empty user id.
    /// </summary>
    GameObject initCompanyG;

    /// <summary>
    /// The last successful login reply. UserSave and UpdateHeadportraitPhoto read it, so they work
    /// only after OnLogin has filled it.
    /// </summary>
    userLoginClass m_userlogin;

    /// <summary>
    /// 手机号码是否正常
    /// </summary>
    bool IsLegalPhone = true;

    public Login() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/Login";
    }


    public override void Awake(GameObject go)
    {
        initCompanyG = gameObject.transform.Find("initCompany").gameObject;
        initCompanyG.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(initCompanyBtn);
        initCompanyG.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(OffInitCompanyBtn);
        initCompanyG.transform.Find("Bg/cleanIputNameBtn").GetComponent<Button>().onClick.AddListener(()=> {
            initCompanyG.transform.Find("Bg/InputFieldCompanyName").GetComponent<InputField>().text = string.Empty;
        });

        // Hidden until OnLogin needs it.
        initCompanyG.SetActive(false);

        gameObject.transform.Find("InputFieldNumber").GetComponent<InputField>().shouldHideMobileInput = true;
        // The phone is checked only when editing ends. IsLegalPhone starts true, so an untouched
        // field passes that flag, and LoginButton's empty-text check catches it instead.
        gameObject.transform.Find("InputFieldNumber").GetComponent<InputField>().onEndEdit.AddListener(OnEndEdit);

        gameObject.transform.Find("LoginButton").GetComponent<Button>().onClick.AddListener(LoginButton);

        gameObject.transform.Find("Register").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ShowPage<Register>();
        });

        gameObject.transform.Find("ResetPassWord").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ShowPage<ResetPassWord>();
        });

        gameObject.transform.Find("Back/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ClosePage();
        });

    }

    public override void Hide()
    {
        base.Hide();
        Destroy(gameObject);
    }
    /// <summary>
    /// 手机号码输入校验
    /// </summary>
    /// <param name="currentInputString">Current input string.</param>
    private void OnEndEdit(string currentInputString)
    {
        // A null result means the number is valid; any other value marks it as invalid.
        string result = FuntionClass.Verify_mobile(currentInputString);

        if (result != null)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
            IsLegalPhone = false;
            return;
        }
        IsLegalPhone = true;
    }

    private void LoginButton()
    {
        // 判断登录逻辑

        // 判断手机号码是否合法
        if (!IsLegalPhone || gameObject.transform.Find("InputFieldNumber").GetComponent<InputField>().text == string.Empty)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.Phone));
            return;
        }

        // 判断密码是否合法
        if (gameObject.transform.Find("InputFieldPassword").GetComponent<InputField>().text == string.Empty)
        {
            UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.PassWordNull));
            return;
        }

        UserLogin();
    }

    // 用户登录
    void UserLogin()
    {
        userRequestClass requestL = new userRequestClass();
        requestL.phone = transform.Find("InputFieldNumber").GetComponent<InputField>().text;
        requestL.password = transform.Find("InputFieldPassword").GetComponent<InputField>().text;
        requestL.source = URLManager.source;
        requestL.ip = Network.player.ipAddress;
        requestL.deviceId = SystemInfo.deviceUniqueIdentifier;
        requestL.deviceInfo = SystemInfo.deviceModel;
        // The loading pop-up opens before the request, and OnLogin closes it before looking at the
        // result.
        UIControl.UIPage.ShowPage<Loading>();
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.LOGIN, JsonUtility.ToJson(requestL), OnLogin);
    }

    void OnLogin(QuateDor.ZHouse.Unity.Http.HttpResponse response)
    {
        UIControl.UIPage.ClosePage<Loading>();
        if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.Success)
        {
            m_userlogin = JsonUtility.FromJson<userLoginClass>(response.Data);
            // 判断返回的Id是否为空，为空则提示姓名和企业的输入框
           
            if (m_userlogin.data.id == null)
            {
                UIControl.UIPage.ShowPage<DebugShow>(DebugMsg.ReturnDebugMsg(DebugType.NoUser));

            }
            else if (m_userlogin.data.id == string.Empty)
            {
                // An empty id, unlike a null one, means the account exists but needs a company
                // name.
                initCompanyG.SetActive(true);

            }
            else
            {
                // The user is saved before UpdateHeadportraitPhoto runs, because that method
                // builds its save path from the stored user id.
                ZHousePlayfabsDataClass.userInfoSave(m_userlogin.data);
                QuateDor.ZHouse.Unity.Managers.HttpManager.SetPhone(m_userlogin.data.phone);

                if (m_userlogin.data.headPortrait != null && m_userlogin.data.headPortrait != string.Empty)
                {
                    UpdateHeadportraitPhoto();
                }
                UIControl.UIPage.ShowPage<DebugShow>("登录成功");
                // Ensures the local house table exists before the house list page reads it.
                CreatNullDb();
                UIControl.UIPage.ClosePage<Login>();
                UIControl.UIPage.ClosePage<Register>();
                UIControl.UIPage.ClosePage<HomePage>();
                UIControl.UIPage.ClosePage<ResetPassWord>();
                UIControl.UIPage.ShowPage<MainScene>();
            }

        }
        else if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.FAIL)
        {
            // FAIL is reported as a network problem; every other non-success code gets a generic
            // failure message.
            UIControl.UIPage.ShowPage<DebugShow>("无法连接到网络!");
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("请求失败!");
        }
    }
    void initCompanyBtn()
    {
        if (initCompanyG.transform.Find("Bg/InputFieldCompanyName").GetComponent<InputField>().text == string.Empty)
        {
            UIControl.UIPage.ShowPage<DebugShow>("请输入企业名称");
            return;
        }
        UserSave();
    }
    void UserSave()
    {
        userCompanyRequestClass requestS = new userCompanyRequestClass();
        // Phone and passport id come from the earlier login reply, which must already be stored in
        // m_userlogin.
        requestS.phone = m_userlogin.data.phone;
        requestS.passportId = m_userlogin.data.passportId;
        requestS.companyName = initCompanyG.transform.Find("Bg/InputFieldCompanyName").GetComponent<InputField>().text;
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.CMF_SAVE, JsonUtility.ToJson(requestS), (response) =>
        {

            if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.Success)
            {
                // Saves the login data received earlier, then navigates the same way as a normal
                // login.
                ZHousePlayfabsDataClass.userInfoSave(m_userlogin.data);
                Debug.Log(m_userlogin.data.headPortrait);
                if (m_userlogin.data.headPortrait != null && m_userlogin.data.headPortrait != string.Empty)
                {
                    UpdateHeadportraitPhoto();
                }
                UIControl.UIPage.ClosePage<Login>();
                UIControl.UIPage.ClosePage<Register>();
                UIControl.UIPage.ClosePage<HomePage>();
                UIControl.UIPage.ClosePage<ResetPassWord>();
                UIControl.UIPage.ShowPage<MainScene>();
            }
            else if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.FAIL)
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法连接到网络!");
            }
            else
            {
                UIControl.UIPage.ShowPage<DebugShow>("请求失败!");
            }
        });
    }

    void OffInitCompanyBtn()
    {
        // Cancel clears the typed name and hides the panel.
        initCompanyG.transform.Find("Bg/InputFieldCompanyName").GetComponent<InputField>().text = string.Empty;

        initCompanyG.SetActive(false);
    }

    void CreatNullDb()
    {
        Debug.Log("创建数据库");
        // Opens the local database, creates the house table only if it is missing, then closes it.
        DataService DataService = new DataService("houselistData.db");
        //首先判断有没有存在  有的话不用创建
        bool isTable = DataService.TableExist<houselistData>();
        if (!isTable)
        {
            DataService.CreateTable<houselistData>();
        }
        DataService.CloseDB();
    }

    /// <summary>
    /// 暂时解决方法
    /// </summary>
    void UpdateHeadportraitPhoto()
    {
        // The avatar is saved under persistentDataPath/ZhouseData/<user
        // id>/UserHeadportraitPhoto.PNG.
        string savePath = Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id + "/UserHeadportraitPhoto.PNG";
        // The directory is created first because File.Create fails when the folder does not exist.
        if (!Directory.Exists(Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id);
        }
        Debug.Log(m_userlogin.data.headPortrait);
        LoadDownHeadportraitPhotoFromOSS(m_userlogin.data.headPortrait, savePath);
    }

    //下载用户头像
    void LoadDownHeadportraitPhotoFromOSS(string url, string localPath)
    {
        try
        {
            using (WebClient mywebcent = new WebClient())
            {
                mywebcent.Credentials = CredentialCache.DefaultCredentials;
                // DownloadData is synchronous, so the calling frame waits until the download
                // finishes or fails.
                byte[] bt = mywebcent.DownloadData(url);
                Debug.Log(bt.Length);
                //写入硬盘
                using (FileStream fs = File.Create(localPath))
                {
                    fs.Write(bt, 0, bt.Length);
                    fs.Flush();
                    fs.Close(); //关闭流
                }
            }
        }
        catch (WebException e)
        {
            // Download and file errors are logged only, and login continues without an avatar.
            // Other exception types are not caught here.
            Debug.LogWarning(e.Message);
        }
        catch (IOException e)
        {
            Debug.LogWarning(e.Message);
        }

    }

 


}
