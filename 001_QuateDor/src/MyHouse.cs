/*
 * Shows one saved house and routes its buttons to the 3D views, customer info, sharing and upload.
 * Refresh takes either a houseDetailClass or a houseInfoClass as page data. The houseInfoClass
 * list item is what Enter3D and the upload path use, and when it is marked synced, GethouseDetail
 * replaces it with server data and rewrites its local database row. Entering 3D checks threeDData
 * and opens Draw3D, then either uses the cache for that house id or first downloads the history
 * list and writes it to a JSON file. The upload button starts a coroutine that uploads the
 * thumbnail, model and 3D data files in that order, then SyncHouseList saves the house and updates
 * local rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UIControl;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// Page instance that keeps the current house between Refresh calls; its three fields are read by
/// button handlers and by HTTP callbacks that finish after the handler has returned.
/// </summary>
public class MyHouse : ZHouseUIPage
{

    /// <summary>
    /// Detail wrapper handed to CustomerInfo and Share; it stays null until Refresh gets usable
    /// data, and both of those buttons return early while it is null.
    /// </summary>
    private houseDetailClass HouseDetail;
    /// <summary>
    /// House record used by Enter3D and the upload chain; Refresh sets it only when the page data
    /// is a houseInfoClass, and GethouseDetail replaces it with the server copy.
    /// </summary>
    private houseInfoClass m_houselistItem;
    /// <summary>
    /// View mode from the last Enter3D call, kept in a field because GetHouseHistoryList enters 3D
    /// from an HTTP callback after Enter3D has returned.
    /// </summary>
    private ViewMode mode;
    public MyHouse() : base( UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/MyHouse";
    }

    public override void Awake(GameObject go)
    {
        // Runs before the listeners are added, so the sunshine button's text and icon colors match
        // the user's labels from the first display; Refresh repeats it.
        SetCustomerType();
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn0").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Only this button resets Global3D.mode before entering 3D; the other view buttons
            // pass their mode straight to Enter3D.
            Global3D.mode = ViewMode.None;
            Enter3D(ViewMode.Draw);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn1").GetComponent<Button>().onClick.AddListener(() =>
         {
             Enter3D(ViewMode.Vertical);
         });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn2").GetComponent<Button>().onClick.AddListener(() =>
        {
            Enter3D(ViewMode.PlanLayout);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn3").GetComponent<Button>().onClick.AddListener(() =>
        {
            Enter3D(ViewMode.Orientation);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn4").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Users whose label has none of the four entries checked in Permission get the SunTip
            // page instead of the sunshine analysis.
            if (!Permission())
            {
                UIPage.ShowPage<SunTip>();
                return;
            }
            // An empty or null orientation sets RotationCompass to -1. Any other text is parsed as
            // a float, so "90" gives 90, while non-numeric text makes float.Parse throw a
            // FormatException inside the click handler.
            if (m_houselistItem.orientation == string.Empty || m_houselistItem.orientation==null)
            {
                CommonStatic.RotationCompass = -1;
            }
            else
            {
                CommonStatic.RotationCompass = float.Parse(m_houselistItem.orientation);
            }
            Enter3D(ViewMode.SunshineAnalysis);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn5").GetComponent<Button>().onClick.AddListener(() =>
        {
            // HouseDetail is null until Refresh has received page data, so the tap is ignored
            // before then.
            if (HouseDetail == null)
            {
                return;
            }
            UIPage.ShowPage<CustomerInfo>(HouseDetail);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn6").GetComponent<Button>().onClick.AddListener(() =>
        {
            Enter3D(ViewMode.AreaList);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn7").GetComponent<Button>().onClick.AddListener(() =>
        {
           
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn8").GetComponent<Button>().onClick.AddListener(()=>
        {
            if (HouseDetail == null)
            { 
                return;
            }
            // The id is filled from the server by GethouseDetail or SyncHouseList; while it is
            // still empty, the network message is shown instead of the Share page.
            if (HouseDetail.data.id==string.Empty)
            {
                UIPage.ShowPage<DebugShow>("无法连接网络");
                return;
            }
            UIPage.ShowPage<Share>(HouseDetail.data);
        });
        gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<Button>().onClick.AddListener(()=>
        {
            // A synced house only shows the completion message; otherwise the upload chain runs as
            // a coroutine started on UIRoot.Instance.
            if (m_houselistItem.sync)
            {
                UIPage.ShowPage<DebugShow>("同步完成");
                return;
            }
            UIRoot.Instance.StartCoroutine(Http_SyncHouseInfo_retuest());
        });
        gameObject.transform.Find("topBar/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
           {
               UIPage.ShowPage<HouseList>();
               UIPage.ClosePage<MyHouse>();
           });
    }

    public override void Refresh()
    {
        // Repeated on every Refresh so the colors and the cannot overlay follow the current user's
        // labels.
        SetCustomerType();
        //判断按钮是否可用
        if (!Permission())
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn4/cannot").gameObject.SetActive(true);
        }
        else
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn4/cannot").gameObject.SetActive(false);
        }
        // The overlay and colors are set before this null check, so they update even when the page
        // is refreshed without data.
        if (data == null)
        {
            return;
        }
        // Page data of type houseDetailClass is used as is. This branch leaves m_houselistItem
        // unchanged, so the 3D and upload buttons keep using whatever item an earlier Refresh
        // stored.
        HouseDetail = data as houseDetailClass;
        if (HouseDetail != null)
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/HouseLocalInfo").GetComponent<Text>().text = HouseDetail.data.community + "-" + HouseDetail.data.floor;
            if (HouseDetail.data.sync)
            {
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<RawImage>().texture = new ResourceManager("UI/Myhouse").Load<Texture>("N");

            }
            else
            {
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<RawImage>().texture = new ResourceManager("UI/Myhouse").Load<Texture>("L");
            }
        }
        else
        {
            // A houseInfoClass list item is wrapped in a new houseDetailClass whose data is the
            // same object, so later changes to m_houselistItem, such as the id set by
            // SyncHouseList, are seen through HouseDetail too.
            m_houselistItem = data as houseInfoClass;
            if (m_houselistItem==null)
            {
                return;
            }
            HouseDetail = new houseDetailClass();
            HouseDetail.data = m_houselistItem;
            // A synced item shows its list values at once and then fetches the server detail,
            // which overwrites the item and its local row; an unsynced item is shown from local
            // data only.
            if (m_houselistItem.sync)
            {               
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<RawImage>().texture = new ResourceManager("UI/Myhouse").Load<Texture>("N");
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/HouseLocalInfo").GetComponent<Text>().text = m_houselistItem.community + "-" + m_houselistItem.floor;
                // createDate must have at least 10 characters or Substring throws; for text shaped
                // like yyyy-MM-dd HH:mm:ss, it keeps the yyyy-MM-dd part.
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/CreatTime").GetComponent<Text>().text = m_houselistItem.createDate.Substring(0, 10);
                GethouseDetail(m_houselistItem.id);
            }
            else
            {
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<RawImage>().texture = new ResourceManager("UI/Myhouse").Load<Texture>("L");
                loadLocalData();               
            }
        }
    }

    //登录知户型的用户类型是否包含
    private void SetCustomerType()
    {
        // Recolors the sunshine button's text and icon when the label has any of the same four
        // entries that Permission checks. There is no else branch, so the colors are only ever
        // changed toward these values.
        if (ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型典藏用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型礼遇用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型党建用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型迈测用户"))
        {
            gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn4/Text").GetComponent<Text>().color = new Color(0.4f,0.4f,0.4f,1);
            gameObject.transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn4/SunIco").GetComponent<RawImage>().color = new Color(0, 0, 0, 1);
        }
    }
    /// <summary>
    /// Returns true at the first of the four label entries found; each test calls userInfoReturn
    /// again.
    /// </summary>
    private bool Permission()
    {
        if (ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型典藏用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型礼遇用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型党建用户") || ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型迈测用户"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills the header from the list item and loads its local thumbnail. Unlike the synced path in
    /// Refresh, community and floor are joined with no separator, so "A" and "3" give "A3".
    /// </summary>
    private void loadLocalData()
    {
        gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/HouseLocalInfo").GetComponent<Text>().text = m_houselistItem.community+m_houselistItem.floor;
        gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/CreatTime").GetComponent<Text>().text = m_houselistItem.createDate.Substring(0, 10);
        string localPath = HouseSnapshoot.GetLocalThumnitPath(m_houselistItem.localthumbnailPath);
        UIRoot.Instance.StartCoroutine(loadphotoImageURL("file://" + localPath));
    }
    private IEnumerator FinishUpData() {
        UIPage.ShowPage<Loading>();       
        yield return new WaitForSeconds(1);
        UIPage.ClosePage<Loading>();
    }

    /// <summary>
    /// The mode is stored before any check so that GetHouseHistoryList's callback enters 3D with
    /// it. The checks run in order: no item does nothing, empty threeDData shows the network
    /// message, and null threeDData shows the second message.
    /// </summary>
    private void Enter3D(ViewMode m_viewMode) {
        mode = m_viewMode;
        if (m_houselistItem == null)
        {
            return;
        }
        if (m_houselistItem.threeDData == string.Empty)
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
            return;
        }
        // Comparing null with string.Empty is false, so a null threeDData passes the first test
        // and is caught here.
        if (m_houselistItem.threeDData == null)
        {
            UIPage.ShowPage<DebugShow>("数据损坏");
            return;
        }
        // Draw3D is shown first; the 3D scene itself is entered either now from the cache or later
        // from the HTTP callback.
        UIPage.ShowPage<Draw3D>(m_houselistItem);
        if (HouseCacheTool.ExistCache(m_houselistItem.id))
        {
            Control3D.EnterDraw3D(m_houselistItem.threeDData, m_houselistItem.id, m_viewMode);
        }
        else
        {
            GetHouseHistoryList(m_houselistItem.id);
        }
    }

    private void GetHouseHistoryList(string id) {
        var data = new List<HttpGetParams>()
        {
            new HttpGetParams("houseId",id)
        };
        HttpManager.RequestGet(RequestType.HouseHistoryList_Excel, (response) =>
        {
            if (response.Code == HttpRequestStates.RequestSuccess)
            {
                HouseHistoryListAction wxaction = JsonUtility.FromJson<HouseHistoryListAction>(response.Data);
                // An empty history list writes no cache file and goes straight to EnterDraw3D
                // below.
                if (wxaction.data.Count > 0)
                {
                    HouseCacheTool.HouseInfos houseInfos = new HouseCacheTool.HouseInfos();
                    houseInfos.Houses = new List<House>();
                    int count = wxaction.data.Count;
                    // Entries are read from last to first, so with three entries the houses are
                    // added as 2, 1, 0, and the file holds them in reverse of the response order.
                    for (int i = count - 1; i > -1; i--)
                    {
                        // An entry without threeDData enters 3D at once and returns from the
                        // callback, so no file is written for this house on this request.
                        if (string.IsNullOrEmpty(wxaction.data[i].threeDData))
                        {
                            Control3D.EnterDraw3D(m_houselistItem.threeDData, m_houselistItem.id, mode);
                            return;
                        }
                        // New reader settings with the Vector3 and house component converters are
                        // built for each entry, so JsonFx can map those types while deserializing
                        // into House.
                        var setting = new Pathfinding.Serialization.JsonFx.JsonReaderSettings();
                        var converter = new Vector3Converter();
                        setting.AddTypeConverter(converter);
                        var converter2 = new HouseComponentConverter();
                        setting.AddTypeConverter(converter2);
                        var reader = new Pathfinding.Serialization.JsonFx.JsonReader(wxaction.data[i].threeDData, setting);
                        var house = (QuateDor.ZHouse.Models.House)reader.Deserialize(typeof(QuateDor.ZHouse.Models.House));
                        houseInfos.Houses.Add(house);
                    }
                    // The file is named after the house id under persistentDataPath, the same id
                    // that Enter3D passes to HouseCacheTool.ExistCache; WriteAllText replaces any
                    // earlier file for that id.
                    string strJson = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(houseInfos);
                    string path = Application.persistentDataPath + "/";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    File.WriteAllText(path + m_houselistItem.id + ".json",strJson);
                }
                Control3D.EnterDraw3D(m_houselistItem.threeDData, m_houselistItem.id, mode);
            }
            else
            {
                // On a failed request, the network message is shown and EnterDraw3D is not called,
                // although Enter3D has already shown Draw3D.
                UIPage.ShowPage<DebugShow>("无法连接网络");
            }
        }, data);
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal: it's becomes
    /// it''s. Null returns null, which string concatenation turns into an empty string, so that
    /// column is written as ''.
    /// </summary>
    private static string EscapeSql(object value)
    {
        return value == null ? null : value.ToString().Replace("'", "''");
    }

    private void GethouseDetail(string id) {
        List<HttpGetParams> data = new List<HttpGetParams>()
        {
            new HttpGetParams("id",id)
        };
        HttpManager.RequestGet(RequestType.Home_Detail_Excel, (response) =>
        {
            if (response.Code == HttpRequestStates.RequestSuccess)
            {
                Debug.Log("获取户型详情");
                // These four values come from the current item rather than the response, so the
                // uid row lookup and the local thumbnail path still work after the server copy
                // replaces m_houselistItem.
                HouseDetail = JsonUtility.FromJson<houseDetailClass>(response.Data);
                HouseDetail.data.uid = m_houselistItem.uid;
                HouseDetail.data.isDel = m_houselistItem.isDel;
                HouseDetail.data.sync = m_houselistItem.sync;
                HouseDetail.data.localthumbnailPath = m_houselistItem.localthumbnailPath;
                // From here, m_houselistItem and HouseDetail.data are the same server object.
                m_houselistItem = HouseDetail.data;
                DataService ds = new DataService("houselistData.db");
                List<houselistData> houselistList = ds.TableList<houselistData>(SortEnum.desc);
                // Every listed column is rewritten from the server copy and sync is forced to 1;
                // each value goes through EscapeSql because it is placed between quotes.
                string fields = "id='" + EscapeSql(m_houselistItem.id) + "',thumbnailPath='" + EscapeSql(m_houselistItem.thumbnailPath) +
                    "',fbxPath='" + EscapeSql(m_houselistItem.fbxPath) + "',threeDDataPath='" + EscapeSql(m_houselistItem.threeDDataPath) +
                    "',sync=1 ,province= '" + EscapeSql(m_houselistItem.province) + " ',city='" + EscapeSql(m_houselistItem.city) +
                    "',district='" + EscapeSql(m_houselistItem.district) + " ',houseType='" + EscapeSql(m_houselistItem.houseType) +
                    " ',threeDData='" + EscapeSql(m_houselistItem.threeDData) + " ',cadData='" + EscapeSql(m_houselistItem.cadData) +
                    " ',areaInventory='" + EscapeSql(m_houselistItem.areaInventory) + " ',areaTotal='" + EscapeSql(m_houselistItem.areaTotal) +
                    "',operateBy='" + EscapeSql(m_houselistItem.operateBy) + " ',userId='" + EscapeSql(m_houselistItem.userId) + "'";               
                string where = "uid = " + m_houselistItem.uid;
                ds.UpdateObject<houselistData>(fields, where);
                // A new DataService is opened on each call and closed after this single update.
                ds.CloseDB();
                // A recorded local thumbnail is preferred; otherwise the server thumbnail is
                // fetched with query parameters that ask for a fixed resize of height 315 and
                // width 420.
                if (m_houselistItem.localthumbnailPath != string.Empty)
                {
                    UIRoot.Instance.StartCoroutine(loadphotoImageURL("file://" + HouseSnapshoot.GetLocalThumnitPath(m_houselistItem.localthumbnailPath)));
                }
                else
                {
                    UIRoot.Instance.StartCoroutine(loadphotoImageURL(HouseDetail.data.thumbnailPath + "?x-oss-process=image/resize,m_fixed,h_315,w_420"));
                }
            }
            else
            {
                // On failure, the page falls back to local data only when a local thumbnail path
                // is recorded.
                if (m_houselistItem.localthumbnailPath != string.Empty)
                {
                    loadLocalData();
                }
                else
                {
                    UIPage.ShowPage<DebugShow>("无法连接网络"); ;
                }
            }

        }, data);
    }
    //将户型数据传入服务器上  修改字段 Save_Home_Excel  已经生成就修改 
    void SyncHouseList() { 
        // Posts the whole item as JSON. A success code with an empty data list is treated as a
        // failure and leaves the id and local rows unchanged.
        HttpManager.RequestPost(RequestType.Save_Home_Excel, JsonUtility.ToJson(m_houselistItem), (response) =>
        {
            if (response.Code == HttpRequestStates.RequestSuccess)
            {
                housesSyncClass housedata = JsonUtility.FromJson< housesSyncClass >(response.Data);
                if (housedata.data.Count>0)
                {
                    UIPage.ShowPage<DebugShow>("保存成功");
                }
                else
                {
                    UIPage.ShowPage<DebugShow>("无法连接网络");
                    return;
                }
                // The id of the first returned entry becomes the house id, and HouseDetail sees it
                // as well when Refresh built it around this item.
                m_houselistItem.id = housedata.data[0].id;
                gameObject.transform.Find("ScrollView/Viewport/Content/houseBarBg/UpDate").GetComponent<RawImage>().texture = new ResourceManager("UI/Myhouse").Load<Texture>("N");
                 DataService ds = new DataService("houselistData.db");
                // customerInfoData rows are tied to the house by creation date. Rows whose
                // houseCreateDate matches get houseId set to the new id; the first argument is the
                // set part and the second the match condition, as in the other UpdateObject calls.
                string where = $"houseId='{EscapeSql(m_houselistItem.id)}'";
                string where2= $"houseCreateDate = '{EscapeSql(m_houselistItem.createDate)}'";
                if (ds.GetTableElementList<customerInfoData>(where2).Count!=0)
                {
                    ds.UpdateObject<customerInfoData>(where, where2);
                }
                string fields = "id='" + EscapeSql(m_houselistItem.id) + "',thumbnailPath='" + EscapeSql(m_houselistItem.thumbnailPath) + "', sync=1";
                // The houselistData row is matched on localthumbnailPath and receives the new id,
                // the uploaded thumbnail path and sync=1.
                string where1 = "localthumbnailPath = '" + EscapeSql(m_houselistItem.localthumbnailPath) + "'";               
                ds.UpdateObject<houselistData>(fields, where1);
                ds.CloseDB();
            }
            else
            {
                UIPage.ShowPage<DebugShow>("无法连接网络");
            }
        });
    }



    private IEnumerator loadphotoImageURL(String m_url)
    {
        WWW _TextureData = new WWW(m_url);
        yield return _TextureData;
        if (_TextureData.error != null)
        {
            // On error, only the detail thumbnail path is logged and the shown image stays as it
            // was; every caller sets HouseDetail before starting this coroutine.
            Debug.Log(HouseDetail.data.thumbnailPath);
        }
        else
        {
            // The image rect is sized to the texture's pixels, so a 420 by 315 thumbnail gives a
            // 420 by 315 rect.
            gameObject.transform.Find("ScrollView/Viewport/Content/topbg/ScaleImage").GetComponent<RectTransform>().sizeDelta = new Vector3(_TextureData.texture.width, _TextureData.texture.height);
            gameObject.transform.Find("ScrollView/Viewport/Content/topbg/ScaleImage").GetComponent<RawImage>().texture = _TextureData.texture;
            // An image that PureColorTexture2D reports as a single color clears the global
            // havethumbnail flag; nothing here sets it back to true.
            if (_TextureData.texture != null && _TextureData.texture.PureColorTexture2D())
            {
                QuateDor.ZHouse.Helper.HouseHelper.havethumbnail = false;
            }
        }       
    }
    //点击同步按钮，跟新户型数据
    private IEnumerator Http_SyncHouseInfo_retuest()
    {
        // Each step reads a local file, sends its bytes with http_PutObject, and replaces the
        // local path field with the returned string. After a full run, thumbnailPath, fbxPath and
        // threeDDataPath hold upload results rather than file paths, and SyncHouseList runs only
        // if the final threeDDataPath is non-null.
        string localPath =  HouseSnapshoot.GetLocalThumnitPath(m_houselistItem.localthumbnailPath);
        WWW _TextureData = new WWW("file://" + localPath);
        yield return _TextureData;
        if (_TextureData.error !=null)
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
            yield break;
        }
        else
        {
            // localthumbnailPath is kept; only thumbnailPath receives the upload result, and a
            // null result ends the chain at the next check.
            m_houselistItem.thumbnailPath = http_PutObject(_TextureData.bytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);
        }
        if (m_houselistItem.thumbnailPath != null)
        {
            // The model file is read from the current fbxPath, which must still be a local file
            // path at this point.
            _TextureData = new WWW("file://" + m_houselistItem.fbxPath);
            yield return _TextureData;
            m_houselistItem.fbxPath = http_PutObject(_TextureData.bytes, FileEnum.Obj, ZHousePlayfabsDataClass.userInfoReturn().id);
        }else
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
            yield break;
        }
        if (m_houselistItem.fbxPath!=null)
        {
            _TextureData = new WWW("file://" + m_houselistItem.threeDDataPath);
            yield return _TextureData;
            if (_TextureData.error != null)
            {
                UIPage.ShowPage<DebugShow>("无法连接网络");
                yield break;
            }
            m_houselistItem.threeDDataPath = http_PutObject(_TextureData.bytes, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        }else
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
        }
        if (m_houselistItem.threeDDataPath != null)
        {
            //上传数据成功 跟新本地数据库
            SyncHouseList();
        }
        else
        {
            UIPage.ShowPage<DebugShow>("无法连接网络");
        }
    }
}
