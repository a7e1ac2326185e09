/*
 * Collects a floor plan's community name, unit number and room layout, then saves the drawn house
 * to the server and to a local database file. Refresh fills the form either from a houseInfoClass
 * passed as page data or from the input fields, and starts location services so coordinates can be
 * read later. Confirming validates the form, takes a snapshot, uploads the thumbnail and 3D JSON,
 * completes the record in initHouseData and posts it in SyncHouse. On success the server id is
 * stored locally with sync true and the edit history is sent; on failure the record is stored
 * locally with sync false. The shared Houseinfo field carries the record through every step, and
 * isReturnDraw decides whether Draw3D is closed afterwards.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using System;
using System.Text;
using Pathfinding.Serialization.JsonFx;
//户型信息
public class HouseInfo : ZHouseUIPage
{
    /// <summary>
    /// Opens in NeedBack mode and loads its layout from the prefab path set below.
    /// </summary>
    public HouseInfo() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/HouseInfo";
    }
    /// <summary>
    /// Layout picker panel with three scroll lists; it stays hidden until the type button is
    /// pressed.
    /// </summary>
    GameObject RenovationTypeG;//户型选择
    CustomerSubClass customerSub = new CustomerSubClass();
    /// <summary>
    /// Record being edited; it is null until Refresh or ReturnDebug calls InitHouseinfo or SetData,
    /// and it is rebuilt from the form on every confirm.
    /// </summary>
    houseInfoClass Houseinfo;
    /// <summary>
    /// Found with an as-cast in Awake, so it can be null there, but Refresh positions quit and sure
    /// without a check, so the prefab must contain Bg/quit and Bg/sure.
    /// </summary>
    RectTransform quit;
    RectTransform sure;
    /// <summary>
    /// 3d是否回退
    /// </summary>
    bool isReturnDraw
    {
        // Read from SettingsPanelUI on every access, so the value at click time, not at Awake,
        // decides which pages close.
        get
        {
            return SettingsPanelUI.Instance.isReturnDraw;
        }
    }
    public override void Awake(GameObject go)
    {
        Debug.Log("创建");
        RenovationTypeG = gameObject.transform.Find("RenovationType").gameObject;
        RenovationTypeG.SetActive(false);
        quit = gameObject.transform.Find("Bg/quit") as RectTransform;
        if (quit!=null)
        {
            // Leaving discards the drawing history through ClearRecord and, when returning to a
            // drawing, also closes Draw3D.
            quit.GetComponent<Button>().onClick.AddListener(() =>
            {
                UIControl.UIPage.ClosePage();
                HouseHelper.ClearRecord();
                if (isReturnDraw)
                {
                    UIControl.UIPage.ClosePage<Draw3D>();
                }
            });
        }
        sure = gameObject.transform.Find("Bg/sure") as RectTransform;
        if (sure != null)
        {
            sure.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The upload runs in a coroutine, so the Draw3D page below opens right away,
                // whether or not validation passed inside the request method.
                Http_SyncHouseInfo_retuest();
                if (!isReturnDraw)
                {
                    UIControl.UIPage.ShowPage<Draw3D>(Houseinfo);
                }
            });
        }
        // Close and CloseBg only close this page and leave the drawing history untouched.
        gameObject.transform.Find("Bg/Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ClosePage();
        });
        gameObject.transform.Find("CloseBg").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ClosePage();
        });
        gameObject.transform.Find("Bg/RenovationTypeBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            RenovationTypeG.SetActive(true);
        });
        // The label starts with the type text from HouseDriver; ReturnDebug later treats any text
        // containing 请 as a type that has not been chosen yet.
        gameObject.transform.Find("Bg/RenovationTypeBtn").GetComponent<Text>().text =Singleton<HouseDriver>.Instance.GetHouseType();
        //楼盘名称
        InputField houseLocalName = transform.Find("Bg/houseLcalName").GetComponent<InputField>();
        houseLocalName.onEndEdit.AddListener(OnEndEdit_houseLocalName);
        houseLocalName.text = "新建户型";
        //楼盘编号
        gameObject.transform.Find("Bg/houseLcaNum").GetComponent<InputField>().onEndEdit.AddListener(OnEndEdit_houseLocalNum);
        //户型选择相关
        RenovationTypeG.transform.Find("SureBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            SureHoustType();
        });
        RenovationTypeG.transform.Find("OffBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Cancelling hides the picker without changing the chosen type.
            RenovationTypeG.SetActive(false);
        });
    }
    /// <summary>
    /// 楼盘名
    /// </summary>
    /// <param name="m_callStr"></param>
    private void OnEndEdit_houseLocalName(string m_callStr)
    {
        // Checks for backslash, slash, half- and full-width colon and question mark, asterisk,
        // straight and curly double quote, and vertical bar; any match rewrites the field with all
        // of them removed and shows a warning. Example: "A/B?" becomes "AB".
        if (m_callStr.Contains("\\") || m_callStr.Contains("/") || m_callStr.Contains(":") || m_callStr.Contains("：") || m_callStr.Contains("*") || m_callStr.Contains("*") || m_callStr.Contains("?") || m_callStr.Contains("？") || m_callStr.Contains("\"") || m_callStr.Contains("“") || m_callStr.Contains("|")|| m_callStr.Contains("|"))
        {
            gameObject.transform.Find("Bg/houseLcalName").GetComponent<InputField>().text = m_callStr.Replace("\\", string.Empty).Replace("/", string.Empty).Replace(":", string.Empty).Replace("：", string.Empty).Replace("*", string.Empty).Replace("*", string.Empty).Replace("?", string.Empty).Replace("？", string.Empty).Replace("\"", string.Empty).Replace("|", string.Empty).Replace("|", string.Empty).Replace("“", string.Empty);
            UIControl.UIPage.ShowPage<DebugShow>("出现无效字符");
        }
    }
    private void OnEndEdit_houseLocalNum(string m_callStr)
    {
        // Applies the same character filter as the community name, here to the unit number field.
        if (m_callStr.Contains("\\") || m_callStr.Contains("/") || m_callStr.Contains(":") || m_callStr.Contains("：") || m_callStr.Contains("*") || m_callStr.Contains("*") || m_callStr.Contains("?") || m_callStr.Contains("？") || m_callStr.Contains("\"") || m_callStr.Contains("“") || m_callStr.Contains("|") || m_callStr.Contains("|"))
        {
            gameObject.transform.Find("Bg/houseLcaNum").GetComponent<InputField>().text = m_callStr.Replace("\\", string.Empty).Replace("/", string.Empty).Replace(":", string.Empty).Replace("：", string.Empty).Replace("*", string.Empty).Replace("*", string.Empty).Replace("?", string.Empty).Replace("？", string.Empty).Replace("\"", string.Empty).Replace("|", string.Empty).Replace("|", string.Empty).Replace("“", string.Empty);
            UIControl.UIPage.ShowPage<DebugShow>("出现无效字符");
        }
    }
    /// <summary>
    /// 确定户型类型
    /// </summary>
    private void SureHoustType()
    {
        // Each scroll content's y offset maps to an index: subtract 350, divide by 70 and
        // truncate. Example: y = 490 gives (490 - 350) / 70 = 2; y = 419 gives 69 / 70, which
        // truncates to 0.
        int bedCount = (int)((RenovationTypeG.transform.Find("BedScroll/Content").localPosition.y - 350) / 70);
        int liveCount = (int)((RenovationTypeG.transform.Find("LiveScroll/Content").localPosition.y - 350) / 70);
        int tolletCount = (int)((RenovationTypeG.transform.Find("tolletScroll/Content").localPosition.y - 350) / 70);
        // The three parts from ReturnBenRoom are joined in bedroom, living room, toilet order to
        // form the type string; this needs Houseinfo to be non-null, which Refresh ensures.
        Houseinfo.houseType = customerSub.ReturnBenRoom(bedCount, CustomerReturnType.BedRoom) + customerSub.ReturnBenRoom(liveCount, CustomerReturnType.liveRoom) + customerSub.ReturnBenRoom(tolletCount, CustomerReturnType.Tollet);
        gameObject.transform.Find("Bg/RenovationTypeBtn").GetComponent<Text>().text = Houseinfo.houseType;
        gameObject.transform.Find("Bg/RenovationTypeBtn").GetComponent<Text>().color = new Color(0f,0f,0f,255f);
        RenovationTypeG.SetActive(false);
    }
    public override void Refresh()
    {
        // Only the current level's single walls are counted to decide whether the return button is
        // shown.
        var walls=HouseHelper.House.GetCurrentLevel().SearchSingleWalls();
        if (walls.Count > 0 && isReturnDraw)//如果绘制过墙体，显示返回按钮
        {
            // With both buttons shown they sit symmetrically at x = 140 and x = -140; otherwise
            // the confirm button is centered at x = 0.
            quit.gameObject.SetActive(true);
            quit.anchoredPosition = new Vector2(140, 72);
            sure.anchoredPosition = new Vector2(-140, 72);
        }
        else
        {
            quit.gameObject.SetActive(false);
            var pos = sure.localPosition;
            pos.x = 0;
            sure.localPosition = pos;
        }
        // Location is started here so that InitHouseinfo and initHouseData can read lastData
        // later.
        if (Input.location.status != LocationServiceStatus.Running)
            Input.location.Start(); // 开启获取定位数据
        // Page data that is not a houseInfoClass falls back to an empty record built from the
        // form, the same as no data.
        if (data!=null)
        {
            houseInfoClass m_houseInfo = data as houseInfoClass;
            if (m_houseInfo==null)
            {
                InitHouseinfo();
            }
            else
            {
                SetData(m_houseInfo);
            }
        }
        else
        {
            InitHouseinfo();
        }
    }
    public override void Hide()
    {
        // The page object is destroyed on every hide, after player controls are reset to
        // ViewMode.None.
        base.Hide();
        UIManager.Instance.ResetPlayerControlUI(true, ViewMode.None);
        UnityEngine.Object.Destroy(gameObject);
    }
    void SetData(houseInfoClass m_houseinfo)
    {
        Houseinfo = m_houseinfo;
        // A type containing 请 is still the placeholder, so its text is kept and only the color
        // changes.
        if (!Houseinfo.houseType.Contains("请"))
        {
            transform.Find("RenovationType").GetComponent<Text>().text = Houseinfo.houseType;
            transform.Find("RenovationType").GetComponent<Text>().color = new Color(51f, 51f, 51f, 255f);
        }
        else
        {
            transform.Find("RenovationType").GetComponent<Text>().color = new Color(153f, 153f, 153f, 255f);
        }
        // Community and floor fill the name and number fields; the type button label is not
        // updated here.
        transform.Find("Bg/houseLcalName").GetComponent<InputField>().text = Houseinfo.community;
        transform.Find("Bg/houseLcaNum").GetComponent<InputField>().text = Houseinfo.floor;
    }
    void InitHouseinfo()
    {
        Debug.Log("初始化数据");
        // Builds a fresh record: id and path fields are reset to empty, owner and company ids come
        // from the signed-in user, and name, number and type are read from the form as currently
        // shown.
        Houseinfo = new houseInfoClass();
        Houseinfo.id = string.Empty;
        Houseinfo.userId = Houseinfo.operateBy = ZHousePlayfabsDataClass.userInfoReturn().id;
        Houseinfo.customerInfoId = string.Empty;
        Houseinfo.community = transform.Find("Bg/houseLcalName").GetComponent<InputField>().text;
        Houseinfo.floor = transform.Find("Bg/houseLcaNum").GetComponent<InputField>().text;
        Houseinfo.houseType = transform.Find("Bg/RenovationTypeBtn").GetComponent<Text>().text;
        Houseinfo.address = string.Empty;
        Houseinfo.cadPath = string.Empty;
        Houseinfo.fbxPath = string.Empty;
        Houseinfo.thumbnailPath = string.Empty;
        Houseinfo.threeDDataPath = string.Empty;
        Houseinfo.threeDData = string.Empty;
        Houseinfo.areaInventory = string.Empty;
        Houseinfo.areaTotal = string.Empty;
        Houseinfo.createDate = string.Empty;
        Houseinfo.sync = true;
        Houseinfo.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        Houseinfo.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        // Coordinates are stored as text from the last location reading; initHouseData reads them
        // again before sending.
        Houseinfo.lat = Input.location.lastData.latitude.ToString();
        Houseinfo.lng = Input.location.lastData.longitude.ToString();
    }
    /// <summary>
    /// 返回数据是否正确
    /// </summary>
    bool ReturnDebug()
    {
        // Rebuilding from the form replaces any record set by SetData, so id and other loaded
        // fields are reset before the checks run.
        InitHouseinfo();
        // An empty community name fails first; the type check runs only once a name is present.
        if (Houseinfo.community == string.Empty)
        {
            UIControl.UIPage.ShowPage<DebugShow>("请输入楼盘名称");
            return false;
        }
        if (Houseinfo.houseType.Contains("请"))
        {
            UIControl.UIPage.ShowPage<DebugShow>("请选择户型类型");
            return false;
        }
        return true;
    }
    /// <summary>
    /// 请求提交房间信息
    /// </summary>
    void Http_SyncHouseInfo_retuest()
    {
        if (!ReturnDebug())
        {
            return;
        }
        // Runs on UIRoot's coroutine host; a validation failure returns before Loading is shown.
        UIControl.UIRoot.Instance.StartCoroutine(updata());
    }
    IEnumerator updata()
    {
        UIControl.UIPage.ShowPage<Loading>();
        // Waits a short time after showing Loading, then takes a 420 × 315 snapshot whose bytes
        // arrive in the callback.
        yield return new WaitForSeconds(0.1f);
        HouseHelper.Snapshoot(420, 315, (byte[] ImageBytes) =>
        {
            HouseData houseData = JsonUtility.FromJson<HouseData>(HouseHelper.ToJson());//先判断是否有墙体
            // Only the first level's wall list is checked. With no walls nothing is saved:
            // ClosePage() is called, Loading is closed, and Draw3D is also closed when returning
            // to a drawing.
            if (houseData.Levels[0].Walls.Count == 0)
            {
                UIControl.UIPage.ClosePage();
                UIControl.UIPage.ClosePage<Loading>();
                if (isReturnDraw)
                {
                    UIControl.UIPage.ClosePage<Draw3D>();
                }
                return;
            }
            // The same image bytes go to a server path and a local path; initHouseData later
            // aborts if the local one is empty.
            Houseinfo.thumbnailPath = http_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);
            Houseinfo.localthumbnailPath = http_NoNet_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);
            AreaSerialClass areaSerial = JsonUtility.FromJson<AreaSerialClass>(HouseHelper.GetAreaJson());
            Houseinfo.areaInventory = HouseHelper.GetAreaJson();
            // areaTotal becomes the value and unit joined as text from the entry named 地面面积; if
            // several entries match the last one wins, and with none it stays empty.
            for (int i = 0; i < areaSerial.total.areas.Count; i++)
            {
                if (areaSerial.total.areas[i].name == "地面面积")
                {
                    Houseinfo.areaTotal = areaSerial.total.areas[i].value + areaSerial.total.areas[i].unit;
                }
            }
            // Runs inside the snapshot callback, after the thumbnail and area fields are set.
            initHouseData();
        });
    }
    /// <summary>
    /// 初始化房间信息
    /// </summary>
    void initHouseData()
    {
        var byteMsg = Encoding.UTF8.GetBytes(HouseHelper.ToJson());
        // A null server path falls back to a local save; an empty string does not trigger the
        // fallback but fails the check below.
        Houseinfo.threeDDataPath = http_PutObject(byteMsg, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        if (Houseinfo.threeDDataPath==null)
        {
            Houseinfo.threeDDataPath = http_NoNet_PutObject(byteMsg, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        }
        // Uses local time in yyyy-MM-dd HH:mm:ss form.
        Houseinfo.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Houseinfo.threeDData = HouseHelper.ToJson();
        // The DXF export is labelled with the nickname, or with the phone number when the nickname
        // is empty.
        if (ZHousePlayfabsDataClass.userInfoReturn().nickname != string.Empty)
        {
            Houseinfo.cadData = HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().nickname, Houseinfo.community);
        }
        else
        {
            Houseinfo.cadData = HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().phone, Houseinfo.community);
        }
        // If either path is missing, a retry message is shown and Loading is closed; this page
        // stays open and nothing is posted.
        if (Houseinfo.localthumbnailPath==string.Empty||Houseinfo.threeDDataPath==string.Empty)
        {
            UIControl.UIPage.ShowPage<DebugShow>("数据提交失败，请重试");
            UIControl.UIPage.ClosePage<Loading>();
            return;
        }
        Houseinfo.orientation = HouseHelper.House.RotationCompass.ToString();
        Houseinfo.lat = Input.location.lastData.latitude.ToString();
        Houseinfo.lng = Input.location.lastData.longitude.ToString();
        Houseinfo.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        Houseinfo.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;

        // Full-width letters, digits and spaces in the name and number are stored in half-width
        // form; for example "Ａ１" becomes "A1".
        Houseinfo.community = ToDBC(Houseinfo.community);//全角转半角保存
        Houseinfo.floor = ToDBC(Houseinfo.floor);//全角转半角保存
        //复制图相关
        if (CopyFigure.Instance.IsOpenCopyMode)//复制是否打开
        {
            CopyFiureInfo copyinfo = new CopyFiureInfo();
            copyinfo.figurePath = http_PutObject(CopyFigure.Instance.GetFigureTexture().EncodeToPNG(), FileEnum.CopyFigure, ZHousePlayfabsDataClass.userInfoReturn().id);
            copyinfo.localFigurePath = http_NoNet_PutObject(CopyFigure.Instance.GetFigureTexture().EncodeToPNG(), FileEnum.CopyFigure, ZHousePlayfabsDataClass.userInfoReturn().id);
            copyinfo.figureScale = CopyFigure.Instance.GettextureScale();
            copyinfo.figreRotation = CopyFigure.Instance.GetTetureRotation();
            Houseinfo.figureData = JsonUtility.ToJson(copyinfo);
            CopyFigure.Instance.CloseCopyMode();
        }
        Debug.Log("保存存档--本地默认保存一份");
        SyncHouse();
    }
    void SyncHouse()
    {
        // The record is wrapped in brackets so that it is sent as a one-element JSON array;
        // Loading is closed before either branch runs.
        HttpManager.RequestPost(RequestType.Post_SyncHouse, "[" + JsonUtility.ToJson(Houseinfo) + "]", (HttpResponse response) =>
        {
            UIControl.UIPage.ClosePage<Loading>();
            if (response.Code == HttpRequestStates.Successful)
            {
                OnSyncHouseSuccess(response.Data);
            }
            else
            {
                OnSyncHouseFail();
            }
        });
    }
    /// <summary>
    /// 更新失败
    /// </summary>
    void OnSyncHouseFail()
    {
        // Also reached from OnSyncHouseSuccess when the server returns no houses, so that case
        // shows the same network message.
        UIControl.UIPage.ShowPage<DebugShow>("请检查网络");
        DataService ds = new DataService("houselistData.db");
        //保存本地放到缓存list
        Houseinfo.sync = false;
        houselistData m_housedata = SQLDataConvertClass.ToSqlHouselistData(Houseinfo, false);
        ds.InserNewObject<houselistData>(m_housedata);
        UIControl.UIPage.ClosePage<HouseInfo>();
        HouseHelper.ClearRecord();
        // The inserted row is looked up again by its local thumbnail path and converted back into
        // a houseInfoClass that is passed to MyHouse; the database is closed only after this read.
        houselistData currentHouse = ds.GetHouseListBylocalthumbnailPath(m_housedata.localthumbnailPath);//根据本地图片地址查询一次
        houseInfoClass currentHouseinfoClass = SQLDataConvertClass.TohouseListItemInfo(currentHouse);
        ds.CloseDB();
        if (isReturnDraw)//如果是返回操作，则返回到户型列表
        {
            UIControl.UIPage.ClosePage<Draw3D>();
            UIControl.UIPage.ShowPage<MyHouse>(currentHouseinfoClass);//保存了房间
        }
    }
    void OnSyncHouseSuccess(string json)
    {
        housesSyncClass syncClass = JsonUtility.FromJson<housesSyncClass>(json);
        // An empty data list counts as failure; otherwise the first entry's id is used for the
        // history, the cache file and the local row.
        if (syncClass.data.Count == 0)
        {
            OnSyncHouseFail();
            return;
        }
        if (syncClass.data.Count > 0)
        {
            UIControl.UIPage.ShowPage<DebugShow>("保存成功");
        }
        // History and cache both read HouseCommand.cacheHouses before ClearRecord runs.
        SendHouseHistory(syncClass);
        HouseCacheTool.WriteHouseFile(syncClass.data[0].id, HouseCommand.cacheHouses);//缓存3D数据成功
        HouseHelper.ClearRecord();
        //同步至本地
        Houseinfo.id = syncClass.data[0].id;
        DataService ds = new DataService("houselistData.db");
        Houseinfo.sync = true;
        houselistData m_housedata = SQLDataConvertClass.ToSqlHouselistData(Houseinfo, true);
        ds.InserNewObject<houselistData>(m_housedata);
        ds.CloseDB();
        // When returning to a drawing, HouseList is shown before Draw3D is closed.
        UIControl.UIPage.ClosePage<HouseInfo>();
        if (isReturnDraw)
        {
            UIControl.UIPage.ShowPage<HouseList>();
            UIControl.UIPage.ClosePage<Draw3D>();
        }
    }
    void SendHouseHistory(housesSyncClass m_houseSynClass)
    {
        // Each cached House snapshot gets the server id written into it and is serialized with
        // JsonFx, then all are sent together with the device id; the post has no callback, so its
        // result is not checked.
        AddHouseHistoryList addHouseHistoryList = new AddHouseHistoryList();
        addHouseHistoryList.houseHistoryDTOList = new List<HouseHistory>();
        addHouseHistoryList.houseId = m_houseSynClass.data[0].id;
        addHouseHistoryList.deviceId = SystemInfo.deviceUniqueIdentifier;
        for (int i = 0; i < HouseCommand.cacheHouses.Count; i++)
        {
            House house = HouseCommand.cacheHouses[i];
            house.Id = m_houseSynClass.data[0].id;
            HouseHistory houseHistory = new HouseHistory();
            houseHistory.isValid = 1;
            houseHistory.createTimestamp = house.Time;
            houseHistory.threeDData = JsonWriter.Serialize(house);
            addHouseHistoryList.houseHistoryDTOList.Add(houseHistory);
        }
        HttpManager.RequestPost(RequestType.Post_AddHouseHistory, JsonUtility.ToJson(addHouseHistoryList), null);
    }
    /// <summary>
    /// 全角转半角的函数(DBC case)
    /// 
    /// 任意字符串
    /// 半角字符串
    ///全角空格为12288，半角空格为32
    ///其他字符半角(33-126)与全角(65281-65374)的对应关系是：均相差65248
    /// </summary>
    public static string ToDBC(string input)
    {
        char[] c = input.ToCharArray();
        // Example: full-width 'Ａ' is 65313, and subtracting 65248 gives 65, which is 'A'; 12288
        // becomes 32. Any character outside 65281–65374, other than 12288, is left as it is. A
        // null input throws on ToCharArray.
        for (int i = 0; i < c.Length; i++)
        {
            if (c[i] == 12288)
            {
                c[i] = (char)32;
                continue;
            }
            if (c[i] > 65280 && c[i] < 65375)
                c[i] = (char)(c[i] - 65248);
        }
        return new string(c);
    }
}
