/*
 * UI pages built on a shared page framework, where each page sets a prefab path in its
 * constructor, wires its buttons in Awake and reads the object passed to it as data in Refresh.
 * Two popups show a text message: DebugShow fades out after about two seconds and DebugShowInfo
 * closes after five minutes. DecorationClass and familyMember turn a scroll offset into a choice
 * and reopen CustomerInfo with the updated record, FeedBack posts a text form, and GetPhotoType
 * wires a close button. Draw3D is the drawing page: on back it either hands the house JSON to the
 * native host or uploads a thumbnail and the house data and then writes the result into the local
 * houselistData.db. Its upload chain runs Http_Sync… → Snapshoot callback → initHouseData →
 * SyncHouse → OnSyncHouseSuccess/OnSyncHouseFail, and every step mutates the shared housedetail
 * record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIControl;
using DG.Tweening;
using QuateDor.ZHouse.Unity.Managers;

public class DebugShow : UIPage
{
    public DebugShow() : base(UIType.PopUp, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "prefab/UI/DebugShow";
    }

    public override void Awake(GameObject go)
    {

    }
    public override void Refresh()
    {
        // Fades in over 0.3s on every refresh, so a reused popup that faded to zero becomes
        // visible again; this fade overlaps the start of the coroutine.
        transform.GetComponent<CanvasGroup>().DOFade(1.0f, 0.3f);
        if (data != null)
        {
            // The coroutine is started on UIRoot.Instance, so that object's update loop drives the
            // timing; with no data the popup hides at once.
            UIRoot.Instance.StartCoroutine(DebugShowCoroutine(data.ToString()));
        }
        else
        {
            Hide();
        }
    }
    IEnumerator DebugShowCoroutine(string m_debugShow)
    {
        // Short messages get a one-line box at 30 units per character, with one extra character of
        // width on the panel. For example, 10 characters give a 330x90 panel and 300x90 text; 21
        // or more characters use a fixed 530x270 box.
        if (m_debugShow.Length < 21)
        {
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((m_debugShow.Length + 1) * 30, 90);
            gameObject.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(m_debugShow.Length * 30, 90);
        }
        else
        {
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(530, 270);
            gameObject.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(530, 270);
        }
        gameObject.transform.Find("Text").GetComponent<Text>().text = m_debugShow;
        // Timeline: the message stays 1.5s, fades out over 0.3s, and Hide is called only after the
        // fade has had time to finish.
        yield return new WaitForSeconds(1.5f);
        transform.GetComponent<CanvasGroup>().DOFade(0.0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        Hide();
    }
}


public class DebugShowInfo : UIPage
{
    public DebugShowInfo() : base(UIType.PopUp, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "prefab/UI/DebugShowInfo";
    }

    public override void Awake(GameObject go)
    {

    }
    public override void Refresh()
    {
        // Unlike DebugShow there is no fade and no resizing; the text is set as is.
        if (data != null)
        {
            UIRoot.Instance.StartCoroutine(DebugShowCoroutine(data.ToString()));
        }
        else
        {
            Hide();
        }
    }
    IEnumerator DebugShowCoroutine(string m_debugShow)
    {
        gameObject.transform.Find("Text").GetComponent<Text>().text = m_debugShow;
        // 300 seconds keeps the info text up for five minutes unless the page is closed earlier.
        yield return new WaitForSeconds(300);
        Hide();
    }
}

public class DecorationClass : ZHouseUIPage
{
    /// <summary>
    /// Record that Sure fills in and passes back to CustomerInfo.
    /// </summary>
    private customerInfoClass customerInfo;
    /// <summary>
    /// Maps the scroll index to the stored value through ReturnBenRoom.
    /// </summary>
    CustomerSubClass customerSub = new CustomerSubClass();
    public DecorationClass() : base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/CustomerInfo/DecorationClass";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClosePage();
        });

        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Sure();
        });
    }

    public override void Refresh()
    {
        if (data != null)
        {
            // The data is expected to be a customerInfoClass; without data a fresh record is used
            // so Sure has an object to fill.
            customerInfo = data as customerInfoClass;
        }
        else
        {
            customerInfo = new customerInfoClass();
        }
    }

    /// <summary>
    /// Destroys the instantiated prefab after hiding and then closes the page, so the next open
    /// builds the UI again from the prefab.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        GameObject.Destroy(gameObject);
        ClosePage<DecorationClass>();
    }

    private void Sure()
    {
        // The selection comes from the content's local y: subtract 350, divide by 70, truncate
        // toward zero. For example, y=560 gives 210/70 = 3, and y=400 gives 0.71, which becomes 0.
        int topindex = (int)((transform.Find("Bg/DecorationScroll/Content").localPosition.y - 350) / 70);
        customerInfo.decorationType = customerSub.ReturnBenRoom(topindex, CustomerReturnType.Decoration);
        // Reopens CustomerInfo with the same record, now holding the chosen decoration type.
        ShowPage<CustomerInfo>(customerInfo);
    }
}


public class Draw3D : ZHouseUIPage
{
    /// <summary>
    /// True only when Refresh received a houseInfoClass. BackFution uses it to choose between
    /// showing HouseInfo for a new drawing and syncing an existing house.
    /// </summary>
    private bool ContainMyHouseUIPage;
    /// <summary>
    /// Record mutated throughout the upload chain; Refresh also publishes it through
    /// HouseDrawingModel.housedetail.
    /// </summary>
    private houseInfoClass housedetail;
    private houseInfoClass oldHouseDeatil;
    public List<string> str0 = new List<string>();
    public List<string> str1 = new List<string>();
    private SelectDrawMode selectDrawMode;

    public Draw3D() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = @"prefab/UI/Draw3D";
    }
    /// <summary>
    /// Each handler is removed before it is added, so calling Awake again never registers a handler
    /// twice and each event runs its handler once.
    /// </summary>
    void ListenerManage()
    {
        EventDispatcher.RemoveListener("SAVEHOUSE", DrawSaveHouseInfo);
        EventDispatcher.AddListener("SAVEHOUSE", DrawSaveHouseInfo);

        EventDispatcher.RemoveListener("SAVELOCALHOUSEHAND", DrawSaveLocalHouseInfoHand);
        EventDispatcher.AddListener("SAVELOCALHOUSEHAND", DrawSaveLocalHouseInfoHand);

        EventDispatcher.RemoveListener("SAVELOCALHOUSEAUTO", DrawSaveLocalHouseInfoAuto);
        EventDispatcher.AddListener("SAVELOCALHOUSEAUTO", DrawSaveLocalHouseInfoAuto);


        EventDispatcher.RemoveListener("SAVELOCALHOUSESUCCESS", SaveDataSuccess);
        EventDispatcher.AddListener("SAVELOCALHOUSESUCCESS", SaveDataSuccess);

        EventDispatcher.RemoveListener("RELOADLOCALDATASUCCESS", ReloadDataSuccess);
        EventDispatcher.AddListener("RELOADLOCALDATASUCCESS", ReloadDataSuccess);

    }
    public override void Awake(GameObject go)
    {
        ListenerManage();
        if (!CommonStatic.Draw3DUI)
        {
            // Loads the 3DUI prefab from the iPad or the default folder. The next line replaces
            // the stored prefab with its instance, and the Unity null check means this only
            // happens when no instance exists or it was destroyed.
            CommonStatic.Draw3DUI = new ResourceManager(Init.IsRunInIpad ? "IpadPrefabs/prefab" : "prefab").Load<GameObject>(@"3DUI");
            CommonStatic.Draw3DUI = GameObject.Instantiate(CommonStatic.Draw3DUI);
        }
        gameObject.transform.Find("Title/BackBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Back();
        });

        // A new drawing: the scene is cleared, the house driver is asked for a local id when no
        // MsgManager exists, and EnterDraw3D gets an empty record.
        if (data == null)
        {
            Control3D.ClearDraw();
            if (MsgManager.instant == null)
            {
                Singleton<HouseDriver>.Instance.GetLocalIdFromNative("createnewdataid");
            }

            EventDispatcher.Trigger(QuateDor.ZHouse.HouseEvents.EnterDraw3D, new houseInfoClass());
        }
        else
        {
            // TextureInfo data in copy mode starts a new drawing from the texture; any other data
            // waits for CopyFigure before the figure refresh event is fired.
            if (data is TextureInfo info && CopyFigure.Instance != null && Init.IsSelectCopyMode)
            {
                Control3D.NewDraw(info);
            }
            else
            {
                UIRoot.Instance.StartCoroutine(FreshFigure());

            }
        }

    }
    IEnumerator FreshFigure()
    {
        // Polls once per frame until CopyFigure.Instance is active and enabled, so the event is
        // not fired earlier.
        while (!CopyFigure.Instance.isActiveAndEnabled)
        {
            yield return null;
        }
        // The data is cast with as, so data that is not a houseInfoClass is passed as null.
        EventDispatcher.Trigger("FreshFigureWithData", data as houseInfoClass, Global3D.mode);
    }
    public override void Active()
    {
        // Status bar style 1 while the page is active; Hide sets it back to 0.
        IOSStatusBar.SetStatusBarStyle(1);
        base.Active();
    }
    public override void Refresh()
    {
        if (data == null)
        {

            ContainMyHouseUIPage = false;
        }
        else
        {
            // oldHouseDeatil gets the same reference as housedetail, not a copy made here.
            housedetail = data as houseInfoClass;
            HouseDrawingModel.housedetail = housedetail;
            oldHouseDeatil = housedetail;
            if (housedetail == null)
            {
                ContainMyHouseUIPage = false;
            }
            else
            {
                ContainMyHouseUIPage = true;
                EventDispatcher.Trigger(QuateDor.ZHouse.HouseEvents.EnterDraw3D, housedetail);
            }
        }

    }

    public override void Hide()
    {

        // While the user guide or the mode panel is showing, Hide returns early and nothing is
        // reset, so the page stays open.
        if (UserGuide.Instance.IsActive() || ModePanelUI.instance.isShow) return;
        UIManager.Instance.ResetPlayerControlUI(false, ViewMode.None);
        IOSStatusBar.SetStatusBarStyle(0);
        base.Hide();
        Control3D.BackHome(false);

        if (DrawTipUI.Instance != null)
        {
            EventDispatcher.Trigger("NewWall");
        }
        // Leaving the page also leaves copy mode if it is open.
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFigure.Instance.CloseCopyMode();
        }
    }

    /// <summary>
    /// Same as BackNative except that the exit message flag is false and there is no user-guide
    /// check.
    /// </summary>
    void DrawSaveHouseInfo()
    {
        MsgManager.instant.SetExitMsg(false, string.Empty);
        SaveAndExit();
    }
    void DrawSaveLocalHouseInfoHand()
    {
        SaveLocalHouseInfoHand();
    }
    void DrawSaveLocalHouseInfoAuto()
    {
        UIRoot.Instance.StartCoroutine(SaveLocalHouseInfoAuto());
    }
    /// <summary>
    /// Waits frame by frame until at least one controller exists, so the auto save runs only once
    /// something has been drawn.
    /// </summary>
    IEnumerator SaveLocalHouseInfoAuto()
    {
        while (Singleton<HouseDriver>.Instance.WMgr.Controllers.Count <= 0)
        {
            yield return null;
        }
        Singleton<LocalHouseDataSave>.Instance.SaveLocalData("auto");
    }
    void SaveDataSuccess()
    {
        // Save and reload success from the local store both show a DebugShow popup.
        ShowPage<DebugShow>("已存档");
    }
    void ReloadDataSuccess()
    {
        ShowPage<DebugShow>("恢复成功");
    }

    void SaveLocalHouseInfoHand()
    {
        Singleton<LocalHouseDataSave>.Instance.SaveLocalData("hand");
    }

    public override void Back()
    {
        // In the hand-painted perspective view, the first back only switches to the top camera; a
        // later back then leaves the page.
        if (HandPaintedPanel.Instance != null && !HandPaintedPanel.Instance.PerspectiveHandPaintedUI.isTopCamera)
        {
            HandPaintedPanel.Instance.PerspectiveHandPaintedUI.SwitchTopCamera();
            return;
        }
        else if (MsgManager.instant == null)
        {
            BackFution();
        }
        else
        {
            BackNative();
        }

    }
    void BackNative()
    {
        if (UserGuide.Instance.IsActive()) return;
        MsgManager.instant.SetExitMsg(true, string.Empty);
        SaveAndExit();
    }

    /// <summary>
    /// In create mode with no controllers, an empty string goes back to native. Otherwise the house
    /// JSON and room types open the native house dialog. In edit mode, a compass change with native
    /// type "10004" first saves the orientation, and then the house JSON is returned.
    /// </summary>
    void SaveAndExit()
    {
        if ((MessageUtility.NativeParam.IsCreate()))
        {
            if (Singleton<HouseDriver>.Instance.WMgr.Controllers.Count <= 0)
            {
                MsgManager.instant.BackNative(string.Empty);
                return;
            }
            Debug.Log("原生退出发送户型给原生");
            string rooms = Singleton<HouseDriver>.Instance.GetHouseType();
            MsgManager.instant.OpenHouseDialog(QuateDor.ZHouse.Helper.HouseHelper.ToJson(), rooms);
        }
        else
        {
            if (QuateDor.ZHouse.Helper.HouseHelper.CompassModify && MessageUtility.NativeParam.type == "10004")
            {
                NativeInterface.SaveOrientation(JsonUtility.ToJson(new OrientationClass() { houseId = housedetail.id, operateBy = housedetail.userId, orientation = QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass.ToString() }));
            }
            MsgManager.instant.BackNative(QuateDor.ZHouse.Helper.HouseHelper.ToJson());
        }
    }

    void BackFution()
    {
        // Set before the guard check. OnSyncHouseSuccess reads it to skip the undo step and to
        // switch to MyHouse.
        SettingsPanelUI.Instance.isReturnDraw = true;
        if (UserGuide.Instance.IsActive() || ModePanelUI.instance.isShow) return;
        if (ContainMyHouseUIPage == false)
        {
            HouseData hd = JsonUtility.FromJson<HouseData>(QuateDor.ZHouse.Helper.HouseHelper.ToJson());


            // No controllers means nothing was drawn, so the page closes without saving.
            if (Singleton<HouseDriver>.Instance.WMgr.Controllers.Count <= 0)//判据为没有房间
            {//放弃保存
                ClosePage();
                return;
            }
            ShowPage<HouseInfo>();
        }
        else
        {
            // An existing house goes through the upload chain.
            Http_SyncHouseInfo_retuest();
        }
    }

    /// <summary>
    /// Copies any enumerable into a new list in the same order.
    /// </summary>
    List<houselistData> HouseListFution(IEnumerable<houselistData> people)
    {
        List<houselistData> newList = new List<houselistData>();
        foreach (var item in people)
        {
            newList.Add(item);
        }
        return newList;
    }

    /// <summary>
    /// Posts only the orientation to the HousePermit request with an empty callback, so the
    /// response is not looked at.
    /// </summary>
    void SaveOrientation()
    {
        OrientationClass oc = new OrientationClass();
        oc.houseId = housedetail.id;
        oc.operateBy = housedetail.userId;
        oc.orientation = QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass.ToString();
        HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.HousePermit, JsonUtility.ToJson(oc), (response) =>
        {
        });

    }
    void Http_SyncDrawSaveHouseInfo_Retuest()
    {
        // Short-cuts only when the JSON is unchanged and the compass was modified. An unchanged
        // house without a compass change is still uploaded again, unlike
        // Http_SyncHouseInfo_retuest.
        if (QuateDor.ZHouse.Helper.HouseHelper.ToJson().Equals(housedetail.threeDData) && QuateDor.ZHouse.Helper.HouseHelper.CompassModify == true)
        {
            SaveOrientation();
            return;
        }


        // Takes a 420x315 snapshot; everything after this runs in the callback once the image
        // bytes exist.
        QuateDor.ZHouse.Helper.HouseHelper.Snapshoot(420, 315, (ImageBytes) =>
        {
            string path = string.Empty;
            path = http_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);

            // An empty upload path keeps the previous thumbnailPath.
            if (path != string.Empty)
            {
                housedetail.thumbnailPath = path;
            }

            string userpath = HouseSnapshoot.GetLocalThumnitPath(housedetail.localthumbnailPath);
            Debug.Log(userpath + "==================");
            // An existing local thumbnail file is overwritten in place; otherwise a new local file
            // is created and its path stored.
            if (string.IsNullOrEmpty(userpath) == false && HouseSnapshoot.IsExistThumbnail(userpath) == true)

            {

                housedetail.localthumbnailPath = http_NoNet_PutObject(ImageBytes, userpath);

            }

            else

            {

                housedetail.localthumbnailPath = http_NoNet_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);

            }

            // The area JSON is parsed to find the entry whose name matches the fixed label, and is
            // also stored raw. areaTotal joins value and unit, for example 85.5 and "m²" give
            // "85.5m²". If several entries match, the last one wins.
            AreaSerialClass asc = JsonUtility.FromJson<AreaSerialClass>(QuateDor.ZHouse.Helper.HouseHelper.GetAreaJson());
            housedetail.areaInventory = QuateDor.ZHouse.Helper.HouseHelper.GetAreaJson();
            for (int i = 0; i < asc.total.areas.Count; i++)
            {
                if (asc.total.areas[i].name == "地面面积")
                {
                    housedetail.areaTotal = asc.total.areas[i].value + asc.total.areas[i].unit;
                }
            }
            initHouseData();
        });

    }
    void Http_SyncHouseInfo_retuest()
    {

        // Unchanged JSON: a compass change saves only the orientation; otherwise the page closes
        // if a thumbnail already exists. With no thumbnail it falls through and takes a new
        // snapshot.
        if (QuateDor.ZHouse.Helper.HouseHelper.ToJson().Equals(housedetail.threeDData))
        {

            if (QuateDor.ZHouse.Helper.HouseHelper.CompassModify == true)
            {
                SaveOrientation();
                return;
            }
            else
            {
                if (QuateDor.ZHouse.Helper.HouseHelper.havethumbnail == true)
                {
                    ClosePage();
                    return;
                }
            }

        }

        QuateDor.ZHouse.Helper.HouseHelper.Snapshoot(420, 315, (ImageBytes) =>
        {
            string path = string.Empty;
            path = http_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);

            if (path != string.Empty)
            {
                housedetail.thumbnailPath = path;
            }


            string str = HouseSnapshoot.GetLocalThumnitPath(housedetail.localthumbnailPath);
            if (string.IsNullOrEmpty(str) == false && HouseSnapshoot.IsExistThumbnail(str) == true)

            {

                housedetail.localthumbnailPath = http_NoNet_PutObject(ImageBytes, str);

            }

            else

            {

                housedetail.localthumbnailPath = http_NoNet_PutObject(ImageBytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);

            }

            AreaSerialClass asc = JsonUtility.FromJson<AreaSerialClass>(QuateDor.ZHouse.Helper.HouseHelper.GetAreaJson());
            housedetail.areaInventory = QuateDor.ZHouse.Helper.HouseHelper.GetAreaJson();

            for (int i = 0; i < asc.total.areas.Count; i++)
            {
                if (asc.total.areas[i].name == "地面面积")
                {
                    housedetail.areaTotal = asc.total.areas[i].value + asc.total.areas[i].unit;
                }
            }
            initHouseData();
        });

    }

    void initHouseData()
    {
        // A cached local 3D data file (a non-empty path without "http") is deleted before the new
        // upload replaces the path.
        if (housedetail.threeDDataPath.Contains("http") == false && !housedetail.threeDDataPath.Equals(string.Empty))
        {
            FileCache.DelFileDataCache(housedetail.threeDDataPath);
        }
        byte[] ByteData =
           System.Text.Encoding.UTF8.GetBytes(QuateDor.ZHouse.Helper.HouseHelper.ToJson());

        // A null result from the network upload falls back to the no-network store.
        housedetail.threeDDataPath = http_PutObject(ByteData, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);

        if (housedetail.threeDDataPath == null)
        {
            housedetail.threeDDataPath = http_NoNet_PutObject(ByteData, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        }

        housedetail.createDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // threeDData is updated to the current JSON, so the next unchanged-check in the Http_Sync
        // methods compares against what was just saved.
        housedetail.threeDData = QuateDor.ZHouse.Helper.HouseHelper.ToJson();
        if (ZHousePlayfabsDataClass.userInfoReturn().nickname != string.Empty)
        {

            // The DXF is labelled with the nickname, or with the phone number when the nickname is
            // empty.
            housedetail.cadData = QuateDor.ZHouse.Helper.HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().nickname, housedetail.community);//提交户型时候也需要提交DXF码,将DXF码保存在本地
        }
        else
        {
            housedetail.cadData = QuateDor.ZHouse.Helper.HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().phone, housedetail.community);

        }

        // An empty thumbnail or data path stops the chain: a failure popup is shown, Loading is
        // closed, and no request is sent.
        if (housedetail.thumbnailPath == string.Empty || housedetail.threeDDataPath == string.Empty)
        {
            ShowPage<DebugShow>("数据提交失败，请重试");
            ClosePage<Loading>();
            return;
        }
        housedetail.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        housedetail.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;

        housedetail.orientation = QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass.ToString();


        SyncHouse();
    }


    void SyncHouse()
    {
        // The record is sent inside a JSON array. Code 0 passes response.Data to the success
        // handler; any other code takes the failure path.
        HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.HouseSave, "[" + JsonUtility.ToJson(housedetail) + "]", (response) =>
        {
            if (response.Code == 0)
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
    /// Doubles single quotes so the value fits inside a single-quoted SQL literal, for example it's
    /// becomes it''s; null becomes an empty string.
    /// </summary>
    static string EscapeSql(object value)
    {
        return value == null ? string.Empty : value.ToString().Replace("'", "''");
    }

    /// <summary>
    /// 上传户型成功
    /// </summary>
    /// <param name="json"></param>
    void OnSyncHouseSuccess(string json)
    {
        // A response with an empty data list is treated as a failure.
        housesSyncClass hsc = JsonUtility.FromJson<housesSyncClass>(json);
        if (hsc.data.Count == 0)
        {
            OnSyncHouseFail();
            return;
        }
        if (hsc.data.Count > 0)
        {
            ShowPage<DebugShow>("保存成功");
            // Outside BackFution, a HouseCommand is added and undone at once before the history is
            // sent.
            if (SettingsPanelUI.Instance.isReturnDraw == false)
            {
                Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                Singleton<HouseDriver>.Instance.UndoRedo.Undo();
            }
        }
        // The history is posted and the cache file is written under the server id before
        // housedetail.id is replaced with it.
        SendHouseHistory(hsc);
        HouseCacheTool.WriteHouseFile(hsc.data[0].id, HouseCommand.cacheHouses);
        housedetail.id = hsc.data[0].id;//保存房间Id
        //保存本地houselistData.db数据时，存入云端返回的id值
        DataService ds = new DataService("houselistData.db");
        // sync=1 marks the row as stored on the server; the id column gets the server id.
        housedetail.sync = true;
        string sqlupdate = "id ='" + EscapeSql(housedetail.id) + "',threeDData ='" + EscapeSql(housedetail.threeDData) + "',threeDDataPath ='" +
          EscapeSql(housedetail.threeDDataPath) + "',thumbnailPath ='" + EscapeSql(housedetail.thumbnailPath) + "',localthumbnailPath ='" + EscapeSql(housedetail.localthumbnailPath) + "',companyId ='" +
          EscapeSql(housedetail.companyId) + "',passportId ='" + EscapeSql(housedetail.passportId)
           + "',cadData ='" + EscapeSql(housedetail.cadData) + "',fbxPath ='" + EscapeSql(housedetail.fbxPath) +
            "',areaInventory ='" + EscapeSql(housedetail.areaInventory) + "',areaTotal ='" + EscapeSql(housedetail.areaTotal)
           + "',createDate ='" + EscapeSql(housedetail.createDate) + "',orientation ='" + EscapeSql(housedetail.orientation) + "',isDel =0,sync=1";

        // The row is matched by uid rather than id, because this update changes id.
        string sqlquery = "uid=" + housedetail.uid;
        ds.UpdateObject<houselistData>(sqlupdate, sqlquery);

        ds.CloseDB();
        // Only a back through BackFution leaves the drawing page here; other saves stay on Draw3D.
        if (SettingsPanelUI.Instance.isReturnDraw)
        {
            ClosePage<Draw3D>();
            ShowPage<MyHouse>(housedetail);
        }
    }

    /// <summary>
    /// 云端提交失败
    /// </summary>
    void OnSyncHouseFail()
    {
        // Same column update as on success but without id and orientation, and with sync=0 so the
        // row stays marked as not uploaded.
        DataService ds = new DataService("houselistData.db");
        string sqlupdate = "threeDData ='" + EscapeSql(housedetail.threeDData) + "',threeDDataPath ='" +
            EscapeSql(housedetail.threeDDataPath) + "',companyId ='" +
          EscapeSql(housedetail.companyId) + "',passportId ='" + EscapeSql(housedetail.passportId) + "',thumbnailPath ='" + EscapeSql(housedetail.thumbnailPath) + "',localthumbnailPath ='" + EscapeSql(housedetail.localthumbnailPath)
           + "',cadData ='" + EscapeSql(housedetail.cadData) + "',fbxPath ='" + EscapeSql(housedetail.fbxPath) + "',areaInventory ='" + EscapeSql(housedetail.areaInventory) + "',areaTotal ='" +
           EscapeSql(housedetail.areaTotal) + "',createDate ='" + EscapeSql(housedetail.createDate) + "',isDel =0,sync=0";

        string sqlquery = "uid=" + housedetail.uid;
        ds.UpdateObject<houselistData>(sqlupdate, sqlquery);

        ds.CloseDB();
        // Shows the same popup text as the success path, then closes HouseInfo, clears the house
        // data, closes Draw3D and opens MyHouse with the record.
        ShowPage<DebugShow>("保存成功");
        ClosePage<HouseInfo>();
        QuateDor.ZHouse.Helper.HouseHelper.ClearHouse();//清空户型数据
        ClosePage<Draw3D>();
        ShowPage<MyHouse>(housedetail);
    }

    void SendHouseHistory(housesSyncClass m_houseSynClass)
    {

        // Bundles every cached house state under the server id and this device's id.
        AddHouseHistoryList mAddHouseHistoryList = new AddHouseHistoryList();
        mAddHouseHistoryList.houseHistoryDTOList = new List<HouseHistory>();
        mAddHouseHistoryList.houseId = m_houseSynClass.data[0].id;
        mAddHouseHistoryList.deviceId = SystemInfo.deviceUniqueIdentifier;
        for (int i = 0; i < HouseCommand.cacheHouses.Count; i++)
        {
            QuateDor.ZHouse.Models.House mhouse = HouseCommand.cacheHouses[i];
            // Stamps the server id onto each cached House object itself before it is serialized.
            mhouse.Id = m_houseSynClass.data[0].id;
            HouseHistory mhouseHistory = new HouseHistory();
            mhouseHistory.isValid = 1;
            mhouseHistory.createTimestamp = mhouse.Time;
            // Each state is serialized with JsonFx; the request is posted with a null callback, so
            // no result is handled.
            mhouseHistory.threeDData = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(mhouse);
            mAddHouseHistoryList.houseHistoryDTOList.Add(mhouseHistory);
        }
        HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.AddHouseHistoryList, JsonUtility.ToJson(mAddHouseHistoryList), null);
    }
}

public class familyMember : ZHouseUIPage
{
    private customerInfoClass customerInfo;
    CustomerSubClass customerSub = new CustomerSubClass();
    public familyMember() : base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/CustomerInfo/familyMember";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClosePage();
        });

        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Sure();
        });
    }

    public override void Refresh()
    {
        if (data != null)
        {
            customerInfo = data as customerInfoClass;
        }
        else
        {
            customerInfo = new customerInfoClass();
        }
    }

    public override void Hide()
    {
        base.Hide();
        GameObject.Destroy(gameObject);
        ClosePage<familyMember>();
    }

    private void Sure()
    {
        // The same offset formula as DecorationClass: (y − 350) / 70, truncated; for example,
        // y=490 gives 2.
        int topindex = (int)((transform.Find("Bg/familyMemberScroll/Content").localPosition.y - 350) / 70);
        // The chosen value is stored as peopleNumber and the record goes back to CustomerInfo.
        customerInfo.peopleNumber = customerSub.ReturnBenRoom(topindex, CustomerReturnType.familyMember);
        ShowPage<CustomerInfo>(customerInfo);
    }
}

public class FeedBack : ZHouseUIPage
{
    public FeedBack() : base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {

        uiPath = "prefab/UI/FeedBack";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClosePage();
        });

        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            UserFeedBack();
        });
    }

    public override void Refresh()
    {

    }

    public override void Hide()
    {

        // Destroys the prefab after hiding, so each open starts with an empty input field.
        base.Hide();
        GameObject.Destroy(gameObject);
    }

    void UserFeedBack()
    {
        userFeedBackRequestClass ufbrc = new userFeedBackRequestClass();
        ufbrc.content = gameObject.transform.Find("Bg/InputField").GetComponent<InputField>().text;
        // The same user id fills both userId and operateBy.
        ufbrc.userId = ufbrc.operateBy = ZHousePlayfabsDataClass.userInfoReturn().id;
        ufbrc.deviceInfo = string.Empty;
        // Empty text closes the page without sending anything.
        if (ufbrc.content == string.Empty)
        {
            ClosePage();
            return;
        }
        HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.FeedBack, JsonUtility.ToJson(ufbrc), (response) =>
        {
            // A non-zero code shows the failure popup, and the page stays open with the text still
            // in it.
            if (response.Code != 0)
            {
                ShowPage<DebugShow>("提交失败！");
                return;
            }
            userBaseClass ubc = JsonUtility.FromJson<userBaseClass>(response.Data);
            // Success needs both code 0 and a true data flag; only then does the page close.
            if (ubc.data)
            {
                ShowPage<DebugShow>("提交成功！");
                ClosePage();
            }
            else
            {
                ShowPage<DebugShow>("提交失败！");
            }
        });
    }
}

public class GetPhotoType : ZHouseUIPage
{
    public GetPhotoType() : base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/GetPhotoType";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("OffBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClosePage();
        });

        gameObject.transform.Find("TakePhotoBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {

        });

        gameObject.transform.Find("PhotoLibaryBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
        });
    }

    public override void Refresh()
    {

    }

    /// <summary>
    /// Destroys the prefab on hide, so the buttons are wired again on the next open.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        GameObject.Destroy(gameObject);
    }
}
