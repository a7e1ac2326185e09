/*
 * Lets the user view and edit the customer record attached to one house, keeping a local SQLite
 * copy in houselistData.db and a server copy in step, with rows matched by the house's createDate.
 * Refresh fills the form, first from the local row, then from the server response when there is no
 * local row. CustomerInfoData reads the form back into the shared customerInfo object. On leaving,
 * the back button compares that snapshot with CommonStatic.ServerCustomerInfo and saves only when
 * they differ. Saving posts to the server, first syncing the house and uploading its files if it
 * has no server id, and either reply writes the edits to the local tables before MyHouse is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UIControl;
using QuateDor.ZHouse.Unity.Http;

/// <summary>
/// 客户信息
/// </summary>
public class CustomerInfo : ZHouseUIPage
{
    /// <summary>
    /// Working object that CustomerInfoData refills from the form and returns each time, so every
    /// snapshot handed out is this same instance, and fields the form does not set (such as id)
    /// carry over between calls.
    /// </summary>
    customerInfoClass customerInfo = new customerInfoClass();
    /// <summary>
    /// House record being uploaded by Http_SyncHouseInfo_retuest; it is taken from
    /// CommonStatic.HouseDetail.data and then serialised by SyncHouse.
    /// </summary>
    houseInfoClass m_houselistItem;

	/// <summary>
	/// Opens as a normal page that hides the other pages, and loads its layout from the prefab path
	/// set in uiPath.
	/// </summary>
	public CustomerInfo() : base(UIType.Normal,UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/CustomerInfo";
    }

    #region UI Var

    InputField
            InputFieldName,
            InputFieldPhone,
            InputFieldAdd,
            InputFieldBuildName,
            InputFieldFloor,
            InputFieldBudget,
            InputFieldLifeRequest,
            InputFieldNotice;

    /// <summary>
    /// Customer record read from the local database for the current house, or null when there is no
    /// local row; GetCustomerInfoDetail checks this to decide whether the server data may fill the
    /// form.
    /// </summary>
    customerInfoClass localCustomerInfo;

    /// <summary>
    /// The four picker buttons (renovation type, decoration class, occupation, family members) also
    /// carry a Text on the same object, which shows the chosen value or a placeholder prompt.
    /// </summary>
    Button
            NameBtn,
            PhoneBtn,
            AddBtn,
            BuildNameBtn,
            FloorBtn,
            BudgetBtn,
            LifeRequestBtn,
            NoticeBtn,
            RenovationTypeBtn,
            DecorationClass,
            OwerOccupationBtn,
            familyMemberBtn;

    /// <summary>
    /// Confirmation panel shown on back when unsaved edits exist online; its two buttons either
    /// discard the edits or save them.
    /// </summary>
    GameObject QuitTipG;

    /// <summary>
    /// Last snapshot built for the back button or for upDateData; it is the same object as
    /// customerInfo.
    /// </summary>
    customerInfoClass updata_customeinfo;

    #endregion

    /// <summary>
    /// Finds the inputs and buttons first, because every listener below refers to those fields.
    /// </summary>
    public override void Awake(GameObject go)
    {      
        InitInputFile();
        InitButton();

        /********************PopMessage**********************/
        QuitTipG = transform.Find("QuitTip").gameObject;
        // Discard option of the quit prompt: closes the page and writes nothing.
        gameObject.transform.Find("QuitTip/Bg/OffBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();         
        });
        // Save option of the quit prompt: runs the full save path, which closes the page itself
        // once a save reply arrives.
        gameObject.transform.Find("QuitTip/Bg/SureBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            upDateData(true);
        });
        // The prompt starts hidden and is only shown by the back button when a local row exists
        // and the device is online.
        QuitTipG.SetActive(false);
        /***************************************************/

        gameObject.transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Snapshot the form and give it the server record's id, so that id does not count as a
            // difference in the comparison below.
            updata_customeinfo = CustomerInfoData();
            if (CommonStatic.ServerCustomerInfo != null)
            {
                updata_customeinfo.id = CommonStatic.ServerCustomerInfo.id;
            }
            // houseId and houseCreateDate are copied onto the server copy and the snapshot, so
            // those fields match and only values edited in the form can make the two JSON strings
            // differ.
            if (CommonStatic.ServerCustomerInfo != null)
            {
                CommonStatic.ServerCustomerInfo.houseId = updata_customeinfo.houseId;

                CommonStatic.ServerCustomerInfo.houseCreateDate = CommonStatic.HouseDetail.data.createDate;
            }
            if (updata_customeinfo != null)
                updata_customeinfo.houseCreateDate = CommonStatic.HouseDetail.data.createDate;
            // Equal JSON means nothing was edited since the server copy was loaded, so the page
            // just closes.
            if (JsonUtility.ToJson(updata_customeinfo) == JsonUtility.ToJson(CommonStatic.ServerCustomerInfo))
            {
                UIPage.ClosePage<CustomerInfo>();
            }
            else
            {
                if (CommonStatic.HouseDetail != null)
                {
                    DataService tmpDataService = new DataService("houselistData.db");
                    // When a local row for this house already exists, offline users are saved at
                    // once without a prompt, while online users are asked through QuitTipG.
                    if (tmpDataService.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count != 0)
                    {
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            upDateData(true);
                        }
                        else
                        {
                            QuitTipG.SetActive(true);
                        }
                    }
                    else
                    {
                        // No local row yet: save straight away, so the edits are never lost
                        // without asking.
                        upDateData(true);
                    }
                    tmpDataService.CloseDB();
                }
                else
                {
                    UIPage.ClosePage<CustomerInfo>();
                }        
            }                
        });
     
        gameObject.transform.Find("BtnBg/UpdataBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            
        });

        // Each picker opens its own selection page and passes the current form snapshot; when the
        // page is shown again with a customerInfoClass, the else-if branch in Refresh refills the
        // form from it.
        RenovationTypeBtn.onClick.AddListener(() =>
        {
            UIPage.ShowPage<RenovationType>(CustomerInfoData());
        });

        DecorationClass.onClick.AddListener(() =>
        {
            UIPage.ShowPage<DecorationClass>(CustomerInfoData());
        });

        OwerOccupationBtn.onClick.AddListener(() =>
        {
            UIPage.ShowPage<OwerOccupation>(CustomerInfoData());
        });

        familyMemberBtn.onClick.AddListener(() =>
        {
            UIPage.ShowPage<familyMember>(CustomerInfoData());
        });


        // Each label button just puts keyboard focus into its matching input field.
        NameBtn.onClick.AddListener(() =>
        {
            InputFieldName.ActivateInputField();
        });
        PhoneBtn.onClick.AddListener(() =>
        {
            InputFieldPhone.ActivateInputField();
        });
        AddBtn.onClick.AddListener(() =>
        {
            InputFieldAdd.ActivateInputField();
        });
        BuildNameBtn.onClick.AddListener(() =>
        {
            InputFieldBuildName.ActivateInputField();
        });
        FloorBtn.onClick.AddListener(() =>
        {
            InputFieldFloor.ActivateInputField();
        });
        BudgetBtn.onClick.AddListener(() =>
        {
            InputFieldBudget.ActivateInputField();
        });
        LifeRequestBtn.onClick.AddListener(() =>
        {
            InputFieldLifeRequest.ActivateInputField();
        });
        NoticeBtn.onClick.AddListener(() =>
        {
            InputFieldNotice.ActivateInputField();
        });

    }

    /// <summary>
    /// Handles two kinds of data. A houseDetailClass means the page is opened for a house: the form
    /// loads from the local row and the server copy is fetched again. A customerInfoClass refills
    /// the form with the values it holds.
    /// </summary>
    public override void Refresh()
    {
        houseDetailClass m_HouseDetail = data as houseDetailClass;

        // For a house, this cast gives null, so customerInfo is reset and later rebuilt by
        // CustomerInfoData or set to a new object below.
        customerInfo = data as customerInfoClass;

        if (m_HouseDetail != null)
        {
            CommonStatic.HouseDetail = data as houseDetailClass;

            // The local row is loaded before the server request, so local edits win; the server
            // data only fills the form when this returns null.
            localCustomerInfo = InitCustromTxtByLocal(CommonStatic.HouseDetail);
                
            // The old server copy is cleared so that, until the request succeeds, the back-button
            // comparison does not use data from a different house.
            CommonStatic.ServerCustomerInfo = null;

            // A house without a customer id has nothing to fetch, so a fresh empty record is used.
            if (CommonStatic.HouseDetail.data.customerInfoId != string.Empty)
            {
                GetCustomerInfoDetail();
            }
            else
            {
                customerInfo = new customerInfoClass();
            }
        }
        else if (customerInfo != null)
        {
            InitCustomerInfo(customerInfo);
        }

    }

    /// <summary>
    /// Fetches the customer record by the house's customerInfoId. On success it stores the record
    /// as the comparison baseline, fills the form only when no local row exists, and caches it
    /// locally if this house has no row yet. A failed request leaves ServerCustomerInfo null.
    /// </summary>
    void GetCustomerInfoDetail()
    {
        List<HttpGetParams> paramList = new List<HttpGetParams>()
        {
            new HttpGetParams("id",CommonStatic.HouseDetail.data.customerInfoId)
        };
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestGet(QuateDor.ZHouse.Unity.Http.RequestType.GetCustomerInfoDetail, (response) =>
        {
            if (response.Code == HttpRequestStates.SUCCESS)
            {
                customerInfoGetDetailClass customerInfoDetail = JsonUtility.FromJson<customerInfoGetDetailClass>(response.Data);
                CommonStatic.ServerCustomerInfo = customerInfoDetail.data;

                // 本地没有客户信息时，以服务器上的数据为准
                if (customerInfoDetail.data != null && localCustomerInfo == null)
                {
                    InitCustomerInfo(customerInfoDetail.data);
                }

                DataService ds = new DataService("houselistData.db");
                // The cached row is stamped with the house's createDate and id, the keys that the
                // local lookups and updates in this class match on.
                if (customerInfoDetail.data != null && ds.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count == 0)
                {
                    customerInfoDetail.data.houseCreateDate = CommonStatic.HouseDetail.data.createDate;
                    customerInfoDetail.data.houseId = CommonStatic.HouseDetail.data.id;
                    customerInfoData customer = SQLDataConvertClass.ToSqlCustomerInfoData(customerInfoDetail.data, true);
                    ds.InserNewObject<customerInfoData>(customer);
                    ds.CloseDB();
                }
                ds.CloseDB();
            }
        }, paramList);
    }
    /// <summary>
    /// Returns the first local customer row whose houseCreateDate matches the house, after showing
    /// it in the form; returns null when there is none. In that case it pre-fills community, floor
    /// and house type from the house record instead.
    /// </summary>
    customerInfoClass InitCustromTxtByLocal(houseDetailClass m_HouseDetail)
    {
        customerInfoClass customerInfo = null;
        DataService ds = new DataService("houselistData.db");
        // The same query runs again below to fetch the row; only index 0 is used when several rows
        // match.
        if (ds.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(m_HouseDetail.data.createDate) + "'").Count != 0)
        {
            customerInfoGetDetailClass customerInfoData = new customerInfoGetDetailClass();
            customerInfoData.data = SQLDataConvertClass.ToCustomerInfo(ds.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(m_HouseDetail.data.createDate) + "'")[0]);
            Http_get_Init_customerInfoDetail(customerInfoData);
            customerInfo = customerInfoData.data;
        }
        else
        {
            //本地没有客户信息时
            InputFieldBuildName.text = m_HouseDetail.data.community;
            InputFieldFloor.text = m_HouseDetail.data.floor;
            // Only a non-empty house type replaces the placeholder; the label is then drawn in
            // dark grey, (51/255, 51/255, 51/255) ≈ (0.2, 0.2, 0.2), to mark a chosen value.
            if (m_HouseDetail.data.houseType != string.Empty)
            {
                gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().text = m_HouseDetail.data.houseType;
                gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
            }
        }
        ds.CloseDB();

        return customerInfo;
    }

    /// <summary>
    /// Fills the form when the detail holds data; otherwise it starts a blank working record.
    /// </summary>
    private void Http_get_Init_customerInfoDetail(customerInfoGetDetailClass m_customerInfoDetail)
    {
        if (m_customerInfoDetail.data != null)
        {
            InitCustomerInfo(m_customerInfoDetail.data);
        }
        else
        {
            customerInfo = new customerInfoClass();
        }
    }

    /// <summary>
    /// Pre-fills community, floor and house type from the house record, the same way as the
    /// no-local-row branch of InitCustromTxtByLocal.
    /// </summary>
    void InitCustromTxt(houseDetailClass m_HouseDetail)
    {
        InputFieldBuildName.text = m_HouseDetail.data.community;
        InputFieldFloor.text = m_HouseDetail.data.floor;
        if (m_HouseDetail.data.houseType != string.Empty)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().text = m_HouseDetail.data.houseType;
            gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
        }        
    }

    /// <summary>
    /// The page's object is destroyed rather than kept, and the shared house reference is cleared,
    /// so any code that needs CommonStatic.HouseDetail must run before this.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        Destroy(gameObject);
        CommonStatic.HouseDetail = null;
    }

    /// <summary>
    /// Builds the snapshot with the server id, houseId and houseCreateDate set the same way as the
    /// back button does, then hands it to the network save path.
    /// </summary>
    void upDateData(bool m_upDateType)
    {
        updata_customeinfo = CustomerInfoData();
        if (CommonStatic.ServerCustomerInfo != null)
            updata_customeinfo.id = CommonStatic.ServerCustomerInfo.id;

        /******** 复制房屋id到客户信息中 *************/
        if(CommonStatic.ServerCustomerInfo != null)
        {
            CommonStatic.ServerCustomerInfo.houseId = updata_customeinfo.houseId;
            /*用于客户信息匹配房子使用*/
            CommonStatic.ServerCustomerInfo.houseCreateDate = CommonStatic.HouseDetail.data.createDate;
        }
        if (updata_customeinfo != null)
            updata_customeinfo.houseCreateDate = CommonStatic.HouseDetail.data.createDate;
        /*********************************************/

        http_UphouseDetaildata(updata_customeinfo);
    }

    /// <summary>
    /// Overwrites every column of the local customer row matched by houseCreateDate with the given
    /// record's values, and closes the page only when UpdateObject reports success.
    /// </summary>
    void UpdateLocalData(customerInfoClass m_customerInfoData)
    {
        DataService data = new DataService("houselistData.db");

        string m_updateSql = "id='" + SqlText(m_customerInfoData.id) + "'," + "name='" + SqlText(m_customerInfoData.name) + "'," + "phone='" + SqlText(m_customerInfoData.phone) + "'," + "province='" + SqlText(m_customerInfoData.province) + "'," + "city='" + SqlText(m_customerInfoData.city) + "'," + "district= '" + SqlText(m_customerInfoData.district) + "'," + "community='" + SqlText(m_customerInfoData.community) + "'," + "floor='" + SqlText(m_customerInfoData.floor) + "'," + "houseType='" + SqlText(m_customerInfoData.houseType) + "'," + "address='" + SqlText(m_customerInfoData.address) + "'," + "operateBy='" + SqlText(m_customerInfoData.operateBy) + "'," + "userID='" + SqlText(m_customerInfoData.userId) + "'," + "decorationBudget='" + SqlText(m_customerInfoData.decorationBudget) + "'," + "decorationType='" + SqlText(m_customerInfoData.decorationType) + "'," + "occupation='" + SqlText(m_customerInfoData.occupation) + "'," + "peopleNumber='" + SqlText(m_customerInfoData.peopleNumber) + "'," + "lifeRequirement='" + SqlText(m_customerInfoData.lifeRequirement) + "'," + "comment='" + SqlText(m_customerInfoData.comment) + "'," + "houseId='" + SqlText(m_customerInfoData.houseId) + "'";
        string m_uploadWhere = "houseCreateDate = '" + SqlText(m_customerInfoData.houseCreateDate) + "'";

        bool isResult = data.UpdateObject<customerInfoData>(m_updateSql, m_uploadWhere);
        if (isResult)
        {
            UIPage.ClosePage<CustomerInfo>();
        }
        data.CloseDB();
    }

    #region 测试确认网络连接
    /// <summary>
    /// Posts the JSON to the save endpoint. A success reply goes to OnSaveSuccess and any other
    /// reply goes to OnSaveFail; both write the form to the local database and then leave the page.
    /// </summary>
    void SaveCustomerInfo(string json)
    {
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.SaveCustomerInfo, json, (response) =>
        {
            if (response.Code == HttpRequestStates.SUCCESS)
            {
                OnSaveSuccess(response.Data);
            }
            else
            {
                OnSaveFail();
            }
        });
    }

    /// <summary>
    /// The server did not accept the save, so the edits are kept locally: the existing row is
    /// updated, or a new row is inserted with the house's current customerInfoId.
    /// </summary>
    void OnSaveFail()
    {
        DataService tmpDataService = new DataService("houselistData.db");
        if (tmpDataService.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count != 0)
        {
            string m_uploadWhere = "houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'";
            tmpDataService.UpdateObject<customerInfoData>(updateSqlStr(), m_uploadWhere);
        }
        else
        {
            customerInfoClass customerInfo = CustomerInfoData();
            customerInfo.id = CommonStatic.HouseDetail.data.customerInfoId;
            tmpDataService.InserNewObject<customerInfoData>(SQLDataConvertClass.ToSqlCustomerInfoData(customerInfo, false));
        }
        // Community and floor are also written to the house's own row and to the in-memory house,
        // so MyHouse shows the edited values.
        string m_HouseupDate = "community ='" + SqlText(InputFieldBuildName.text) + "',floor ='" + SqlText(InputFieldFloor.text) + "'";

        string m_houseUploadWhere = "id='" + SqlText(CommonStatic.HouseDetail.data.id) + "'";

        tmpDataService.UpdateObject<houselistData>(m_HouseupDate, m_houseUploadWhere);

        tmpDataService.CloseDB();

        CommonStatic.HouseDetail.data.community = InputFieldBuildName.text;
        CommonStatic.HouseDetail.data.floor = InputFieldFloor.text;
        // MyHouse is shown with the updated in-memory house before this page is closed.
        UIPage.ShowPage<MyHouse>(CommonStatic.HouseDetail);
        UIPage.ClosePage<CustomerInfo>();
    }

    /// <summary>
    /// Same local write-back as OnSaveFail, except that a non-empty id returned by the server is
    /// first stored as the house's customerInfoId, so updateSqlStr and the insert branch store that
    /// id locally.
    /// </summary>
    void OnSaveSuccess(string json)
    {
        customerInfoSaveClass data = JsonUtility.FromJson<customerInfoSaveClass>(json);
        if (data.data != null && data.data.id != string.Empty)
        {
            CommonStatic.HouseDetail.data.customerInfoId = data.data.id;
        }
        DataService tmpDataService = new DataService("houselistData.db");
        if (tmpDataService.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count != 0)
        {
            string m_uploadWhere = "houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'";
            tmpDataService.UpdateObject<customerInfoData>(updateSqlStr(), m_uploadWhere);
        }
        else
        {
            customerInfoClass customerInfo = CustomerInfoData();
            customerInfo.id = CommonStatic.HouseDetail.data.customerInfoId;
            tmpDataService.InserNewObject<customerInfoData>(SQLDataConvertClass.ToSqlCustomerInfoData(customerInfo, false));
        }

        string m_HouseupDate = "community ='" + SqlText(InputFieldBuildName.text) + "',floor ='" + SqlText(InputFieldFloor.text) + "'";
        string m_houseUploadWhere = "id='" + SqlText(CommonStatic.HouseDetail.data.id) + "'";

        tmpDataService.UpdateObject<houselistData>(m_HouseupDate, m_houseUploadWhere);

        tmpDataService.CloseDB();

        CommonStatic.HouseDetail.data.community = InputFieldBuildName.text;
        CommonStatic.HouseDetail.data.floor = InputFieldFloor.text;
        UIPage.ShowPage<MyHouse>(CommonStatic.HouseDetail);
        UIPage.ClosePage<CustomerInfo>();
    }

    /// <summary>
    /// Chooses how to save. Offline, it still posts, and the failure branch stores the edits
    /// locally. Online, a house with no server id is synced first, and the customer save runs only
    /// after the house has been synced.
    /// </summary>
    void http_UphouseDetaildata(customerInfoClass m_customInfo)
    {
        //Offline(离线情况下)
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Posts a fresh form snapshot rather than m_customInfo; both come from the same
            // working object.
            SaveCustomerInfo(JsonUtility.ToJson(CustomerInfoData()));
        }
        else
        {
            //客户信息未挂载到房子
            if (string.IsNullOrEmpty(CustomerInfoData().houseId))
            {
                // The house has no server id yet, so its files are uploaded and the house is
                // synced; SyncHouse then posts the customer record with the new id.
                UIRoot.Instance.StartCoroutine(Http_SyncHouseInfo_retuest());
            }
            //客户信息挂载到房子    已同步
            else
            {
                SaveCustomerInfo(JsonUtility.ToJson(m_customInfo));
            }
        }
   }
    #endregion

    /// <summary>
    /// Looks up the eight input fields by fixed child paths in the prefab; a renamed child would
    /// make Find return null here.
    /// </summary>
    void InitInputFile()
    {
        InputFieldName = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/InputFieldName").GetComponent<InputField>();
        InputFieldPhone = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/InputFieldPhone").GetComponent<InputField>();
        InputFieldAdd = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/InputFieldAdd").GetComponent<InputField>();
        InputFieldBuildName = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/InputFieldBuildName").GetComponent<InputField>();
        InputFieldFloor = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/InputFieldFloor").GetComponent<InputField>();
        InputFieldBudget = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/InputFieldBudget").GetComponent<InputField>();
        InputFieldLifeRequest = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/InputFieldLifeRequest").GetComponent<InputField>();
        InputFieldNotice = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/InputFieldNotice").GetComponent<InputField>();

    }

    /// <summary>
    /// Looks up the label and picker buttons by fixed paths; the pickers' Text labels are read
    /// later through the same paths.
    /// </summary>
    void InitButton()
    {
        NameBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/NameBtn").GetComponent<Button>();
        PhoneBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/PhoneBtn").GetComponent<Button>();
        AddBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/AddBtn").GetComponent<Button>();
        BuildNameBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/BuildNameBtn").GetComponent<Button>();
        FloorBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/FloorBtn").GetComponent<Button>();
        BudgetBtn = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/BudgetBtn").GetComponent<Button>();
        LifeRequestBtn = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/LifeRequestBtn").GetComponent<Button>();
        NoticeBtn = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/NoticeBtn").GetComponent<Button>();
        RenovationTypeBtn = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Button>();
        DecorationClass = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/DecorationClass").GetComponent<Button>();
        OwerOccupationBtn = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/OwerOccupationBtn").GetComponent<Button>();
        familyMemberBtn = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/familyMemberBtn").GetComponent<Button>();
    }

    /// <summary>
    /// Copies a record into the form. Picker labels are only replaced when a value is not empty, so
    /// unset pickers keep their placeholder prompt.
    /// </summary>
    void InitCustomerInfo(customerInfoClass m_customerInfoDetail)
    {
        InputFieldName.text = m_customerInfoDetail.name;
        InputFieldPhone.text = m_customerInfoDetail.phone;
        InputFieldAdd.text = m_customerInfoDetail.address;
        InputFieldBuildName.text = m_customerInfoDetail.community;
        InputFieldFloor.text = m_customerInfoDetail.floor;
        if (m_customerInfoDetail.houseType != string.Empty)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().text = m_customerInfoDetail.houseType;
            gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
        }
        InputFieldBudget.text = m_customerInfoDetail.decorationBudget;
        if (m_customerInfoDetail.decorationType != string.Empty)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/DecorationClass").GetComponent<Text>().text = m_customerInfoDetail.decorationType;
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/DecorationClass").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
        }
        if (m_customerInfoDetail.occupation != string.Empty)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/OwerOccupationBtn").GetComponent<Text>().text = m_customerInfoDetail.occupation;
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/OwerOccupationBtn").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
        }
        if (m_customerInfoDetail.peopleNumber != string.Empty)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/familyMemberBtn").GetComponent<Text>().text = m_customerInfoDetail.peopleNumber;
            gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/familyMemberBtn").GetComponent<Text>().color = new Color(51.0f / 255.0f, 51.0f / 255.0f, 51.0f / 255.0f);
        }
        InputFieldLifeRequest.text = m_customerInfoDetail.lifeRequirement;
        InputFieldNotice.text = m_customerInfoDetail.comment;
    }

    /// <summary>
    /// Reads the form back into the working customerInfo object and returns it; the result always
    /// carries the current user as userId and operateBy, and the current house's id.
    /// </summary>
    customerInfoClass CustomerInfoData()
    {
        // A fresh object gets an empty id, so a record that has never been saved serialises with
        // id "" rather than null.
        if (customerInfo == null)
        {
            customerInfo = new customerInfoClass();
            customerInfo.id = string.Empty;
        }
        customerInfo.userId = customerInfo.operateBy = ZHousePlayfabsDataClass.userInfoReturn().id;
        customerInfo.name = InputFieldName.text;
        customerInfo.phone = InputFieldPhone.text;
        customerInfo.address = InputFieldAdd.text;
        customerInfo.community = InputFieldBuildName.text;
        customerInfo.floor = InputFieldFloor.text;
        // A label that still contains the placeholder character 请 means nothing was picked, and it
        // is stored as an empty string; otherwise the label text itself is the value.
        if (gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().text.Contains("请"))
        {
            customerInfo.houseType = string.Empty;
        }
        else
        {
            customerInfo.houseType = gameObject.transform.Find("ScrollView/Viewport/Content/BaseInfo/RenovationTypeBtn").GetComponent<Text>().text;
        }
        customerInfo.decorationBudget = InputFieldBudget.text;
        if (gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/DecorationClass").GetComponent<Text>().text.Contains("请"))
        {
            customerInfo.decorationType = string.Empty;
        }
        else
        {
            customerInfo.decorationType = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/DecorationClass").GetComponent<Text>().text;
        }
        if (gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/OwerOccupationBtn").GetComponent<Text>().text.Contains("请"))
        {
            customerInfo.occupation = string.Empty;
        }
        else
        {
            customerInfo.occupation = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/OwerOccupationBtn").GetComponent<Text>().text;
        }

        if (gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/familyMemberBtn").GetComponent<Text>().text.Contains("请"))
        {
            customerInfo.peopleNumber = string.Empty;
        }
        else
        {
            customerInfo.peopleNumber = gameObject.transform.Find("ScrollView/Viewport/Content/SubInfo/familyMemberBtn").GetComponent<Text>().text;
        }
        customerInfo.lifeRequirement = InputFieldLifeRequest.text;
        customerInfo.comment = InputFieldNotice.text;
        // houseId is read from the shared house each time, so after SyncHouse assigns a server id,
        // the next snapshot carries that id.
        customerInfo.houseId = CommonStatic.HouseDetail.data.id;

        return customerInfo;
    }

    /// <summary>
    /// Coroutine that uploads the house's local thumbnail and then its 3D data file, keeping the
    /// paths returned by http_PutObject, and syncs the house only when the 3D path is not null. A
    /// read error on either file shows a message and stops.
    /// </summary>
    IEnumerator Http_SyncHouseInfo_retuest()
    {
        m_houselistItem = CommonStatic.HouseDetail.data;
        WWW _TextureData = new WWW("file://" + HouseSnapshoot.GetLocalThumnitPath(m_houselistItem.localthumbnailPath));
        yield return _TextureData;
        if (_TextureData.error != null)
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
            yield break;
        }
        else
        {
            // The uploaded path replaces the local thumbnail path on the house record; a null
            // return means the upload gave no path.
            m_houselistItem.thumbnailPath = http_PutObject(_TextureData.bytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);                       
        }

        // The 3D data file is only read and uploaded once a thumbnail path exists.
        if (m_houselistItem.thumbnailPath != null)
        {
            _TextureData = new WWW("file://" + m_houselistItem.threeDDataPath);
            yield return _TextureData;
            if (_TextureData.error != null)
            {
                UIPage.ShowPage<DebugShow>("无法连接网络");
                yield break;
            }
            m_houselistItem.threeDDataPath = http_PutObject(_TextureData.bytes, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        }
        else
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
        }
        // The house is synced only when a 3D data path exists; otherwise the message is shown and
        // nothing is posted.
        if (m_houselistItem.threeDDataPath != null)
        {
            SyncHouse();
        }
        else
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
        }
    }
    /// <summary>
    /// Posts the house as a one-element JSON array and takes the first returned id as the house's
    /// server id. It writes that id to the local customer row and house row, both matched by
    /// createDate, and marks the house as synced before saving the customer.
    /// </summary>
    private void SyncHouse()
    {
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.SyncHouses, "[" + JsonUtility.ToJson(m_houselistItem) + "]", (response) =>
        {
            if (response.Code == HttpRequestStates.SUCCESS)
            {
                housesSyncClass syncData = JsonUtility.FromJson<housesSyncClass>(response.Data);
                // Only element 0 is read, matching the single house that was posted.
                CommonStatic.HouseDetail.data.id = syncData.data[0].id;

                DataService tmpDataService = new DataService("houselistData.db");

                // The local customer row gets the new houseid so that later saves link it to the
                // server house.
                if (tmpDataService.GetTableElementList<customerInfoData>("houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count != 0)
                {
                    string m_uploadWhere = "houseCreateDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'";
                    string m_updateSql = "houseid ='" + SqlText(CommonStatic.HouseDetail.data.id) + "'";

                    tmpDataService.UpdateObject<customerInfoData>(m_updateSql, m_uploadWhere);
                }

                // The house row takes the server id and sync = 1; the in-memory flag below is set
                // to match.
                if (tmpDataService.GetTableElementList<houselistData>("createDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'").Count != 0)
                {
                    string m_uploadWhere = "createDate = '" + SqlText(CommonStatic.HouseDetail.data.createDate) + "'";
                    string m_updateSql = "id ='" + SqlText(CommonStatic.HouseDetail.data.id) + "',sync =1";

                    tmpDataService.UpdateObject<houselistData>(m_updateSql, m_uploadWhere);
                }
                tmpDataService.CloseDB();
                CommonStatic.HouseDetail.data.sync = true;
                // A new snapshot is taken here so its houseId is the id just received rather than
                // the empty one.
                SaveCustomerInfo(JsonUtility.ToJson(CustomerInfoData()));
            }
        });
    }

    /// <summary>
    /// Builds the SET clause for updating the local customer row from the current form. When the
    /// house has a customerInfoId, that id is also written, so a row created before the server
    /// assigned an id takes the server id.
    /// </summary>
    string updateSqlStr()
    {
        string m_sqlStr = string.Empty;

        customerInfoClass m_customerInfo = CustomerInfoData();

        if (string.IsNullOrEmpty(CommonStatic.HouseDetail.data.customerInfoId))
        {
            m_sqlStr = "name ='" + SqlText(m_customerInfo.name) + "',phone ='" + SqlText(m_customerInfo.phone) + "',address ='" + SqlText(m_customerInfo.address) + "',community ='" + SqlText(m_customerInfo.community) + "',floor ='" + SqlText(m_customerInfo.floor) + "',houseType ='" + SqlText(m_customerInfo.houseType) + "',decorationBudget ='" + SqlText(m_customerInfo.decorationBudget) + "',decorationType ='" + SqlText(m_customerInfo.decorationType) + "',occupation ='" + SqlText(m_customerInfo.occupation) + "',peopleNumber ='" + SqlText(m_customerInfo.peopleNumber) + "',lifeRequirement ='" + SqlText(m_customerInfo.lifeRequirement) + "',comment ='" + SqlText(m_customerInfo.comment) + "',houseid ='" + SqlText(CommonStatic.HouseDetail.data.id) + "'";
        }
        else
        {
            m_sqlStr = "name ='" + SqlText(m_customerInfo.name) + "',phone ='" + SqlText(m_customerInfo.phone) + "',address ='" + SqlText(m_customerInfo.address) + "',community ='" + SqlText(m_customerInfo.community) + "',floor ='" + SqlText(m_customerInfo.floor) + "',houseType ='" + SqlText(m_customerInfo.houseType) + "',decorationBudget ='" + SqlText(m_customerInfo.decorationBudget) + "',decorationType ='" + SqlText(m_customerInfo.decorationType) + "',occupation ='" + SqlText(m_customerInfo.occupation) + "',peopleNumber ='" + SqlText(m_customerInfo.peopleNumber) + "',lifeRequirement ='" + SqlText(m_customerInfo.lifeRequirement) + "',comment ='" + SqlText(m_customerInfo.comment) + "',houseid ='" + SqlText(CommonStatic.HouseDetail.data.id) + "',id ='" + SqlText(CommonStatic.HouseDetail.data.customerInfoId) + "'";

        }

        return m_sqlStr;
    }

    /// <summary>
    /// Escapes a value for a single-quoted SQL literal by doubling quotes, e.g. O'Neil becomes
    /// O''Neil; a null comes back as null, and string concatenation turns it into an empty literal
    /// ''.
    /// </summary>
    static string SqlText(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }
}
