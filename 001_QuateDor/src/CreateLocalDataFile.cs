/*
 * Keeps rolling local backups of the current house in
 * persistentDataPath/<user>/<localdataid>/localdata.json, split into hand ("HAND") and auto
 * ("AUTO") saves. CreateDataFile builds an entry. SaveDataAsJsonFile reads the file, sorts it
 * newest first, keeps the newest 20 of each kind and appends the new entry. RefreashUIData reads
 * the same file and keeps the newest 3 of each kind for the UI list. localdataid is shared state:
 * SetCurrentLocalDataID switches it and clears the cached lists, and GetCurrentPath normalises it
 * on every path lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using UnityEngine;
public class CreateLocalDataFile : Singleton<CreateLocalDataFile>
{
    
    private const string HANDCONTROL = "HAND";
    private const string AUTOCONTROL = "AUTO";
    private const int LISTCOUNTZERO=0;

    private const int TopNumberThree = 3;
    private const int TopNumberTwenty = 20;


    /// <summary>
    /// These weights turn a timestamp into a number whose digits line up like yyyyMMddHHmmss, so a
    /// larger number means a later save.
    /// </summary>
    private const float MinuteWeight = 100f;
    private const float HourWeight = 10000f;
    private const float DayWeight = 1000000f;
    private const float MonthWeight = 100000000f;
    private const float YearWeight = 10000000000f;

    /// <summary>
    /// An empty id means there is no backup target: CreateDataFile does nothing and RefreashUIData
    /// skips reading.
    /// </summary>
    string localdataid = string.Empty;
    List<LocalHouseData> currentLocalDataListForUI = new List<LocalHouseData>();
    List<LocalHouseDataForUI> localHouseDataForUIs = new List<LocalHouseDataForUI>();

    #region Region2

    public void ReleaseData()
    {
        localHouseDataForUIs.Clear();
        currentLocalDataListForUI.Clear();
    }

    public List<LocalHouseDataForUI> LocalHouseDataForUIs()
    {
        return localHouseDataForUIs;
    }

    public string GetLastSaveJson()
    {
        return string.Empty;
    }

    /// <summary>
    /// Wraps each cached entry for the UI together with its position in the newest-first list. An
    /// empty list leaves the previous UI list in place.
    /// </summary>
    private void GetDataForUI()
    {
        if (currentLocalDataListForUI.Count < 1)
        {
            return;
        }
        localHouseDataForUIs = new List<LocalHouseDataForUI>();

        for (int i = 0; i < currentLocalDataListForUI.Count; i++)
        {
            LocalHouseDataForUI data = new LocalHouseDataForUI(currentLocalDataListForUI[i].createTime,
                currentLocalDataListForUI[i].createType, i, currentLocalDataListForUI[i].houseJson, currentLocalDataListForUI[i].houseid);
            localHouseDataForUIs.Add(data);
        }
    }

    public void SetCurrentLocalDataID(string houseid)
    {
        // The change check compares against the raw incoming id, before an empty id is replaced
        // with the default.
        bool idChanged = localdataid == houseid ? false : true;

        if (idChanged)
        {
            ReleaseData();
        }

        localdataid = houseid;

        // An empty id becomes "createnewdataid", and its folder and file are created.
        if (string.IsNullOrEmpty(localdataid))
        {
            CreateLocalDataId();
        }

        if (idChanged)
        {
            Debug.Log("ID变化需要刷新");
            RefreashUIData();
        }
       
    }

    public void CreateLocalDataId(string _localid)
    {
        localdataid = _localid;
        Debug.Log("记录localid->" + localdataid);
    }

    public void CreateLocalDataId()
    {
        localdataid = "createnewdataid";
        Debug.Log("创建本地备份数据ID->" + localdataid);
        IfPathExist();
        JsonFileExist();
    }



    public void CreateDataFile(string createtype)
    {
        if (string.IsNullOrEmpty(localdataid))
        {
            return;
        }
        IfPathExist();
        JsonFileExist();
        LocalHouseData d = new LocalHouseData();
        // Second-resolution stamp in yyyyMMddHHmmss, the format SortListByCreateTime parses.
        d.createTime = DateTime.Now.ToString("yyyyMMddHHmmss");
        d.createType = createtype;
        d.houseJson= HouseHelper.ToJson();
        // Stores the used-data JSON as the last-saved snapshot that LocalHouseDataSave compares
        // auto saves against.
        Singleton<LocalHouseDataSave>.Instance.SetLastTimeSaveDataJson(HouseHelper.ToJsonUsedData());
        d.houseid = localdataid;
        SaveDataAsJsonFile(d);
    }

    public void RefreashUIData()
    {
        IfPathExist();
        JsonFileExist();
        if (!string.IsNullOrEmpty(localdataid))
        {
            GetLocalDataList(localdataid);
            GetDataForUI();
            Debug.Log("刷新UI数据");
            
        }
        
    }

    #endregion

    /// <summary>
    /// Creates the backup folder if it is missing; JsonFileExist then creates an empty
    /// localdata.json, so reads never hit a missing file.
    /// </summary>
    void IfPathExist()
    {
        string path = GetCurrentPath();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    void JsonFileExist()
    {
        string path = GetCurrentPath()+ "localdata.json";
        if (!File.Exists(path))
        {
            FileStream stream = new FileStream(path,FileMode.Create,FileAccess.ReadWrite);
            stream.Close();
        }
    }

    string GetCurrentPath()
    {
        string userId = ZHousePlayfabsDataClass.userInfoReturn().id;


        // Mutates the field: spaces are removed and an empty id becomes "createnewdataid", so
        // every later use of localdataid sees the normalised value.
        localdataid = localdataid.Replace(" ", string.Empty);


        if (string.IsNullOrEmpty(localdataid))
        {
            localdataid = "createnewdataid";
        }
        string path = Application.persistentDataPath + "/" + userId + "/" + localdataid + "/";
        return path;
    }

    void SaveDataAsJsonFile(LocalHouseData localHouseData)
    {
        IfPathExist();
        JsonFileExist();

        List<LocalHouseData> DataList = ReadCurrentJosnFileData();
        List<LocalHouseData> datas = SortListByCreateTime(DataList);
        List<LocalHouseData> currentdatas = new List<LocalHouseData>();
        // Keeps at most 20 hand and 20 auto entries before appending, so after the write the file
        // holds at most 41 entries, with the new one last. Existing entries whose type is neither
        // HAND nor AUTO are dropped here.
        if (datas.Count > 0)
        {
            currentdatas = FindTopNumberTimeJson(datas, TopNumberTwenty);
        }
        currentdatas.Add(localHouseData);



        LocalHouseDataList dataList = new LocalHouseDataList();
        dataList.houseJson = currentdatas;
        // The whole list is rewritten on every save; nothing is appended to the file in place.
        string datajson = JsonUtility.ToJson(dataList);
        string path = GetCurrentPath() + "localdata.json";
        File.WriteAllText(path, datajson);
        SaveSuccess(localHouseData.createType);
    }

    void SaveSuccess(string createtype)
    {
        // Only hand saves raise SAVELOCALHOUSESUCCESS; auto saves raise no event.
        if (createtype.ToUpper().Equals(HANDCONTROL))
        {
            EventDispatcher.Trigger("SAVELOCALHOUSESUCCESS");
        }
    }

    List<LocalHouseData> ReadCurrentJosnFileData()
    {
        string jsondata = File.ReadAllText(GetCurrentPath() + "/" + "localdata.json");
        LocalHouseDataList saveData = JsonUtility.FromJson<LocalHouseDataList>(jsondata);
        List<LocalHouseData> result = new List<LocalHouseData>();
        // A null parse result yields an empty list.
        if (saveData != null)
        {
            result = saveData.houseJson;
        }
        return result;

    }


    /// <summary>
    /// houseid is not read; the list comes from the file for the current localdataid.
    /// </summary>
    void GetLocalDataList(string houseid)
    {
        List<LocalHouseData> DataList = ReadCurrentJosnFileData();
        List<LocalHouseData> datas = SortListByCreateTime(DataList);
        
        if (datas.Count > 0)
        {
            currentLocalDataListForUI = FindTopNumberTimeJson(datas, TopNumberThree);
        }
        else
        {
            currentLocalDataListForUI.Clear();
        }
    }

    /// <summary>
    /// Walks the newest-first list and takes entries until each kind reaches topnumber, stopping
    /// once both quotas are full; order is preserved. Example with topnumber 3 and types
    /// H,H,A,H,H,A,A: it keeps H,H,A,H,A,A and skips the fourth H.
    /// </summary>
    List<LocalHouseData> FindTopNumberTimeJson(List<LocalHouseData> localHouseDatas,int topnumber)
    {
        int handcount = 0;
        int autocount = 0;
        List<LocalHouseData> currentdata = new List<LocalHouseData>();
        for (int i = 0; i < localHouseDatas.Count; i++)
        {
            if (localHouseDatas[i].createType.ToUpper().Equals(HANDCONTROL.ToUpper()))
            {
                if (handcount < topnumber)
                {
                    handcount = handcount + 1;
                    currentdata.Add(localHouseDatas[i]);
                }
                else
                {
                    if (autocount >= topnumber)
                    {
                        break;
                    }
                }

            }
            else if (localHouseDatas[i].createType.ToUpper().Equals(AUTOCONTROL.ToUpper()))
            {
                if (autocount < topnumber)
                {
                    autocount = autocount + 1;
                    currentdata.Add(localHouseDatas[i]);
                }
                else
                {
                    if (handcount >= topnumber)
                    {
                        break;
                    }
                }
            }

            if (handcount >= topnumber && autocount >= topnumber)
            {
                break;
            }
        }

        return currentdata;
    }

    List<LocalHouseData> SortListByCreateTime(List<LocalHouseData> data)
    {
        List<double> sortlist = new List<double>();
        List<double> sortlistcloned = new List<double>();
        List<LocalHouseData> currentdata = new List<LocalHouseData>();
        for (int i = 0; i < data.Count; i++)
        {
            // Parsed with the current culture; createTime must match the 14-digit format or
            // ParseExact throws.
            DateTime time = DateTime.ParseExact(data[i].createTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);

            double b = (double)(time.Second) + (double)(time.Minute) * MinuteWeight + (double)(time.Hour) * HourWeight + (double)(time.Day)
                * DayWeight + (double)(time.Month) * MonthWeight + (double)(time.Year) * YearWeight;
            sortlist.Add(b);
            sortlistcloned.Add(b);
        }

        // Sorted into descending order, then each key is mapped back to its entry with IndexOf,
        // giving newest first.
        sortlistcloned.Sort();
        sortlistcloned.Reverse();

        for (int i = 0; i < sortlistcloned.Count; i++)
        {
            currentdata.Add(data[sortlist.IndexOf(sortlistcloned[i])]);

        }
        return currentdata;


    }

}
