/*
 * Loads the signed-in user's houses from the server, adds any house whose id is missing from the
 * local SQLite file "houselistData.db", then rebuilds the on-screen list from that local table. If
 * the request fails, the list comes from the local table alone. Each load also refills
 * HouseInfoUpDataList with the houses whose sync flag is off. The update button uploads the first
 * queued house's thumbnail and 3D data file, posts the record to the sync endpoint, and marks the
 * local row as synced. After each success it starts the next queued house, so the queue empties
 * one house at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HouseList : ZHouseUIPage
{

    /// <summary>
    /// Empty-state panel. It is hidden at start and handed to the scroll view's UIInit together
    /// with the house list.
    /// </summary>
    GameObject NoDataGroupG;

    List<houseInfoClass> HouseListItemInfo = new List<houseInfoClass>();
    /// <summary>
    /// Upload queue; index 0 is the next house to upload. It is rebuilt on every list load and
    /// shrinks as SyncHouse confirms each house.
    /// </summary>
    List<houseInfoClass> HouseInfoUpDataList = new List<houseInfoClass>();

    /// <summary>
    /// House being uploaded. The coroutine fills it and the SyncHouse response callback reads it,
    /// so it must still hold the same house when that response arrives.
    /// </summary>
    private houseInfoClass _currentHouseInfo;

    public HouseList() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/HouseList";
    }
    public override void Awake(GameObject go)
    {
        // Looked up before GetHouseList runs, because both load paths pass this panel to UIInit.
        NoDataGroupG = transform.Find("NoDataGroup").gameObject;
        NoDataGroupG.transform.Find("CreatHoustBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ShowPage<Draw3D>();
        });
        NoDataGroupG.SetActive(false);

        // Only sends the request; the list is built later in the response callback.
        GetHouseList();

        gameObject.transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIControl.UIPage.ClosePage();
            Destroy(gameObject);
        });

        gameObject.transform.Find("topBar/updata").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Shows the number of houses still waiting before anything is uploaded.
            UIControl.UIPage.ShowPage<DebugShow>(HouseInfoUpDataList.Count);
            if (HouseInfoUpDataList.Count!=0)
            {
                // Only the first house is started here; SyncHouse starts the next after each
                // confirmed upload, and a failed step ends the chain with the rest still queued.
                UIControl.UIRoot.Instance.StartCoroutine(Http_SyncHouseInfo_retuest(HouseInfoUpDataList[0]));
            }
            else
            {
                UIControl.UIPage.ShowPage<DebugShow>("同步完成");
            }
        });

    }

    /// <summary>
    /// 得到房屋列表
    /// </summary>
    void GetHouseList()
    {
       
        houseListRequestClass houseListRequestClass = new houseListRequestClass();
        houseListRequestClass.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        houseListRequestClass.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        houseListRequestClass.userId = ZHousePlayfabsDataClass.userInfoReturn().id;
        houseListRequestClass.pageIndex = 0;
        // A single page of up to 1000 houses, starting at index 0.
        houseListRequestClass.pageSize = 1000;
        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.HOUSE_LIST_GET, JsonUtility.ToJson(houseListRequestClass), (response) =>
        {
            if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.Success)
            {
                OnGetHouseListSuccess(response.Data);
            }
            else
            {
                // Any code other than Success, including network failure, falls back to the local
                // table.
                OnGetHouseListFail();
            }
        });
    }

    /// <summary>
    /// 请求成功
    /// </summary>
    /// <param name="json"></param>
    void OnGetHouseListSuccess(string json)
    {

        houseListClass houses = JsonUtility.FromJson<houseListClass>(json);

        // 将服务器最新的数据同步到本地SQL中
        DataService DataService = new DataService("houselistData.db");
        // 本地数据库中的房屋数据集合
        List<houselistData> houses_SQL = DataService.TableList<houselistData>(SortEnum.desc);
        // 本地房屋所有id
        List<string> houseIds = new List<string>();
        for (int i = 0; i < houses_SQL.Count; i++)
        {
            // Ids are trimmed on both sides of the comparison, so "42 " and "42" count as the same
            // house.
            houseIds.Add(houses_SQL[i].id.Trim());
        }
        // 本地不存在的房屋则插入数据库中
        for (int i = 0; i < houses.data.list.Count; i++)
        {
            // Only houses absent from the local table are inserted. A house already stored locally
            // keeps its local values even if the server's copy differs.
            if (!houseIds.Contains(houses.data.list[i].id.Trim()))
            {
                houselistData diySqlHouselistData = SQLDataConvertClass.ToSqlHouselistData(houses.data.list[i], true);
                DataService.InserNewObject<houselistData>(diySqlHouselistData);
            }
        }

        // The table is read again after the inserts so the new rows are included. HouseListFution
        // copies the result into a List.
        houses_SQL = HouseListFution(DataService.TableList<houselistData>(SortEnum.desc));
        List<houseInfoClass> houseinfo = new List<houseInfoClass>();
        HouseInfoUpDataList = new List<houseInfoClass>();

        for (int i = 0; i < houses_SQL.Count; i++)
        {
            houseInfoClass houseInfoClass = SQLDataConvertClass.TohouseListItemInfo(houses_SQL[i]);
          
            // Deleted houses are hidden from the list. The next check still queues them for upload
            // if they are unsynced.
            if (!houseInfoClass.isDel)
            {
                houseinfo.Add(houseInfoClass);
            }

            if (!houseInfoClass.sync)
            {
                HouseInfoUpDataList.Add(houseInfoClass);
            }
        }
        // The database is closed before the UI is built, so UIInit gets only in-memory objects.
        DataService.CloseDB();
        // Sorts newest first. If p1 converts to 200 seconds and p2 to 100, then 100.CompareTo(200)
        // is negative and p1 comes first.
        houseinfo.Sort(delegate (houseInfoClass p1, houseInfoClass p2) { return GetTimeSpan(p2.createDate).CompareTo(GetTimeSpan(p1.createDate)); });
        transform.Find("MeuUIPos/Scroll View").GetComponent<UIInit>().Init(houseinfo, NoDataGroupG);
    }

    /// <summary>
    /// 没有网络的情况从本地加载数据
    /// </summary>
    void OnGetHouseListFail()
    {
        DataService DataService = new DataService("houselistData.db");
        List<houselistData> houses = HouseListFution(DataService.TableList<houselistData>(SortEnum.desc));

        List<houseInfoClass> houseinfo = new List<houseInfoClass>();
        HouseInfoUpDataList = new List<houseInfoClass>();
       
        for (int i = 0; i < houses.Count; i++)
        {
            houseInfoClass houseInfoClass = SQLDataConvertClass.TohouseListItemInfo(houses[i]);

            if (!houseInfoClass.isDel)
            {
                houseinfo.Add(houseInfoClass);
                // On this offline path, only houses that are not deleted can enter the upload
                // queue.
                if (!houseInfoClass.sync)
                {
                    HouseInfoUpDataList.Add(houseInfoClass);
                }
            }
            
        }
        DataService.CloseDB();

        houseinfo.Sort(delegate (houseInfoClass p1, houseInfoClass p2) { return GetTimeSpan(p2.createDate).CompareTo(GetTimeSpan(p1.createDate)); });
        transform.Find("MeuUIPos/Scroll View").GetComponent<UIInit>().Init(houseinfo, NoDataGroupG);
    }


    public override void Hide()
    {
        base.Hide();
        // The page object is destroyed on hide, so none of its state or list survives to the next
        // visit.
        Destroy(gameObject);
    }

    IEnumerator FinishUpData()
    {
        UIControl.UIPage.ShowPage<Loading>();
        yield return new WaitForSeconds(1);
        UIControl.UIPage.ClosePage<Loading>();
    }

    /// <summary>
    /// Parses the text with Convert.ToDateTime using the current culture and returns whole seconds
    /// since local midnight of 1970-01-01. Text that cannot be parsed throws FormatException. The
    /// value is only used here to order houses, so only its relative size matters.
    /// </summary>
    public long GetTimeSpan(string m_timeStr)
    {
        DateTime Time1 = Convert.ToDateTime(m_timeStr);
        DateTime StartTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (long)(Time1 - StartTime).TotalSeconds;
    }

    List<houselistData> HouseListFution(IEnumerable<houselistData> people)
    {
        List<houselistData> houseListClasses = new List<houselistData>();
        foreach (var i in people)
        {
            houseListClasses.Add(i);
        }
        return houseListClasses;
    }
    private IEnumerator Http_SyncHouseInfo_retuest(houseInfoClass m_houseInfo)
    {
        _currentHouseInfo = new houseInfoClass();
        _currentHouseInfo = m_houseInfo;
        WWW _TextureData = new WWW("file://" + HouseSnapshoot.GetLocalThumnitPath(_currentHouseInfo.localthumbnailPath));
        yield return _TextureData;
        // If the file read fails, the chain stops here and the house stays queued for a later tap.
        if (_TextureData.error == null)
        {
            // http_PutObject's result replaces the local thumbnail path, and the next step tests
            // that result for null.
            _currentHouseInfo.thumbnailPath = http_PutObject(_TextureData.bytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法连接网络");
            yield break;
        }

        _TextureData.Dispose();
        if (_currentHouseInfo.thumbnailPath != null)
        {
            // threeDDataPath still holds a local file path at this point; after the upload it
            // holds the returned remote path.
            _TextureData = new WWW("file://" + _currentHouseInfo.threeDDataPath);
            yield return _TextureData;
            if (_TextureData.error != null)
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法连接网络");
                yield break;
            }
            _currentHouseInfo.threeDDataPath = http_PutObject(_TextureData.bytes, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
            _TextureData.Dispose();
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法连接网络");
        }

        if (_currentHouseInfo.threeDDataPath != null)
        {
            // createDate is reset to the upload time, in a format GetTimeSpan can parse back.
            _currentHouseInfo.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            SyncHouse();
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法连接网络");
        }
    }

    /// <summary>
    /// Doubles single quotes so a value fits inside a single-quoted SQL literal; for example a'b
    /// becomes a''b. Null becomes an empty string.
    /// </summary>
    static string EscapeSql(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }

    void SyncHouse()
    {
        // The single house is wrapped in brackets to send it as a one-element JSON array.
        string JSON_sendRequest = "[" + JsonUtility.ToJson(_currentHouseInfo) + "]";

        QuateDor.ZHouse.Unity.Managers.HttpManager.RequestPost(QuateDor.ZHouse.Unity.Http.RequestType.HOUSE_SYNC, JSON_sendRequest, (response) =>
        {
           
            if (response.Code == QuateDor.ZHouse.Unity.Http.HttpRequestStates.Success)
            {
                housesSyncClass m_housesSyncClass = JsonUtility.FromJson<housesSyncClass>(response.Data);
                if (m_housesSyncClass.data.Count > 0)
                {
                    UIControl.UIPage.ShowPage<DebugShow>("保存成功");
                }
                else
                {
                    // An empty data array leaves the local row unchanged and the house queued, and
                    // no further house is started.
                    return;
                }
     
                // The id assigned by the server replaces the local one.
                _currentHouseInfo.id = m_housesSyncClass.data[0].id;
                DataService DataService = new DataService("houselistData.db");
                string dataStr = "id='" + EscapeSql(_currentHouseInfo.id) + "',thumbnailPath='" + EscapeSql(_currentHouseInfo.thumbnailPath) + "',fbxPath='" + EscapeSql(_currentHouseInfo.fbxPath) + "',threeDDataPath='" + EscapeSql(_currentHouseInfo.threeDDataPath) + "',sync=1";
                // The row is matched by localthumbnailPath because the id was just changed.
                // Setting sync=1 keeps the row out of the queue on later loads.
                string condition = "localthumbnailPath = '" + EscapeSql(_currentHouseInfo.localthumbnailPath) + "'";
                DataService.UpdateObject<houselistData>(dataStr, condition);
                DataService.CloseDB();

                for (int i = 0; i < HouseInfoUpDataList.Count; i++)
                {
                    // Matches by uid, then removes the current object by reference.
                    if (HouseInfoUpDataList[i].uid == _currentHouseInfo.uid)
                    {
                        HouseInfoUpDataList.Remove(_currentHouseInfo);
                    }
                }

                if (HouseInfoUpDataList.Count > 0)
                {
                    // Continues the chain with the next queued house.
                    UIControl.UIRoot.Instance.StartCoroutine(Http_SyncHouseInfo_retuest(HouseInfoUpDataList[0]));
                }

            }
        });
    }

}
