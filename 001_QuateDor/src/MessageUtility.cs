/*
 * Defines the JSON payloads exchanged with the native app and the static helpers that build them.
 * HouseParam and NativeParam are shared state: MsgManager replaces them when a view opens, and
 * SaveHouseParamToLocal nests HouseParam's JSON inside NativeParam.data before writing the whole
 * message to a file. SaveCacheData goes the other way and turns a to-do history JSON into a house
 * list file under persistentDataPath. Snapshot and copy-figure images are written to per-user
 * folders through PutObjectClass, and the resulting paths are stored on the house record.
 */
using System.Collections.Generic;
using System;
using System.IO;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;


/// <summary>
/// Payload carried in NativeMessage.data for house views; houseData stays null until a house is
/// loaded or MsgManager.SaveModifyHouse creates one, and a null houseData makes IsHouseModify
/// report a change.
/// </summary>
[System.Serializable]
public class NativeHouseInfo
{
    public string houseId;
    public houseInfoClass houseData;//户型详细信息
    public string cacheData;//待办数据
    public NativeHouseInfo()
    {
        houseId = string.Empty;
        houseData = null;
        cacheData = string.Empty;
    }
}
/// <summary>
/// 退出消息类
/// 包含是否退出unity,和是否跳到原生页面，以及跳转的原生页面Id
/// </summary>
public class ExitMessage
{
    /// <summary>
    /// The defaults mean leaving Unity with no jump; MsgManager.OpenView recreates this object on
    /// every open, so earlier settings do not carry over.
    /// </summary>
    public bool IsExitUnity = true;
    public string JumpViewId = string.Empty;
}
/// <summary>
/// 具体类型请参考文档-与原生开发-unity消息一览
/// </summary>
public class JumpNativeView
{
    public const string BuySolar="0000";//跳到太阳光分析下单页面
    public const string BuyGyro="0001";//跳到陀螺仪下单页面
    public const string BuyPaint="0002";//跳到手绘下单页面

}
/// <summary>
/// Values of NativeMessage.type; MsgManager.OpenView maps Draw through SuspendedCeiling to a
/// ViewMode and handles the rest as special views.
/// </summary>
public class OpenUnityView
{
    public const string CreateHouse = "10000";//创建第一个户型
    public const string NewGuide = "10001";//新手引导
    public const string Draw = "10002";//画线
    public const string Vertical = "10003";//垂直
    public const string Orientation = "10004";//方向
    public const string SunshineAnalysis = "10005";//日照分析
    public const string PlanLayout = "10006";//平面布局
    public const string HandpaintedMode = "10007";//手绘模式
    public const string SuspendedCeiling = "10008";//悬顶

    public const string CopyFigure = "10100";  //拷贝图
    public const string PhotoEditor = "10200";  //相片编辑器
}



[System.Serializable]
public class NativeMessage
{
    public string type;//类型
    public string data;//数据
    /// <summary>
    /// MsgManager.OnSaveData copies ExitMsg.IsExitUnity here before saving, because closing the
    /// Unity UI replaces NativeParam with a fresh message.
    /// </summary>
    public bool exit=true;//之前unity界面关闭状态
    public NativeMessage()
    {
        type = string.Empty;
        data = string.Empty;
        exit = true;
    }

    /// <summary>
    /// True for CreateHouse, NewGuide and CopyFigure; these flows start without a stored house, so
    /// exits open the native dialog or switch the saved type to Draw.
    /// </summary>
    public bool IsCreate()
    {
        return type == OpenUnityView.NewGuide || type == OpenUnityView.CreateHouse || type == OpenUnityView.CopyFigure;
    }

}

/// <summary>
/// OpenCopyMode prefers localPath over imgUrl and checks permissions when both are empty.
/// </summary>
[System.Serializable]
public class NativeCopyfigure
{
    public string imgUrl;
    public string localPath;
}

[System.Serializable]
public class NativeLocalID{
    public string localId;
}

public static class MessageUtility
{
    public static NativeHouseInfo HouseParam;
    public static NativeMessage NativeParam;

    /// <summary>
    /// Both fields start non-null, so IsCreate and field access work before any message arrives.
    /// </summary>
    static MessageUtility()
    {
        HouseParam = new NativeHouseInfo();
        NativeParam = new NativeMessage();
    }

    /// <summary>
    /// 创建临时userdid
    /// </summary>
    public static void CreateUserData()
    {
        // Builds a user record from fixed literals and saves it the same way
        // MsgManager.getUserInfo saves one received from the native side: the phone goes to
        // HttpManager and the record to ZHousePlayfabsDataClass.
        userInfoClass user = new userInfoClass();
        user.id = "00000000000000000000000000000001";
        user.phone = "13800000000";
        HttpManager.SetPhone(user.phone);
        user.headPortrait = "http://images.example/photo/00000000000000000000000000000001/avatar.jpg";
        user.nickname = string.Empty;
        user.passportId = "00000000000000000000000000000002";
        user.companyId = "00000000000000000000000000000003";
        user.companyName = "13800000000";
        user.hasPermission = true;
        user.label = "知户型典藏用户";
        user.operationDTOList = new List<OperationDTO>() {
                    new OperationDTO {

                        name = "陀螺仪",
                        url = "/zhouse/gyro"
                    }

                };
        ZHousePlayfabsDataClass.userInfoSave(user);
    }

    /// <summary>
    /// 保存待办数据到本地
    /// </summary>
    /// <param name="houseId"></param>
    /// <param name="cacheJson"></param>
    public static void SaveCacheData(string houseId, string cacheJson)
    {
        string path = Application.persistentDataPath + "/";
        // An empty houseId falls back to houseInfo.json, and an empty cacheJson deletes any
        // existing file; for example, houseId "" with cacheJson "" removes
        // persistentDataPath/houseInfo.json and returns.
        if (string.IsNullOrEmpty(houseId))
        {
            houseId = "houseInfo";
        }
        string json_path = path + houseId + ".json";
        if (string.IsNullOrEmpty(cacheJson))
        {
            if (File.Exists(json_path))
                File.Delete(json_path);
            return;
        }
        // The JSON is first read in the local AddHouseHistoryList shape that GetCacheData
        // produces; if that yields nothing, the server HouseHistoryListAction shape is tried, and
        // if both are empty the existing file is removed.
        string uploadJson = GetCacheFromLocal(cacheJson);
        if (uploadJson == string.Empty)
        {
            uploadJson = GetCacheFormServer(cacheJson);
        }
        if (uploadJson == string.Empty)
        {
            if (File.Exists(json_path))
                File.Delete(json_path);
            return;
        }

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        File.WriteAllText(json_path, uploadJson);
    }
    /// <summary>
    /// 从本地获取待办数据
    /// </summary>
    /// <param name="cacheJson"></param>
    /// <returns></returns>
    private static string GetCacheFromLocal(string cacheJson)
    {
        // Each history entry's threeDData is parsed by JsonFx into a House, with converters for
        // Vector3 and house components, and the list is written back as HouseInfos JSON in the
        // same order.
        AddHouseHistoryList data = JsonUtility.FromJson<AddHouseHistoryList>(cacheJson);
        if (data.houseHistoryDTOList.Count == 0)
        {
            return string.Empty;
        }
        HouseCacheTool.HouseInfos houseinfo = new HouseCacheTool.HouseInfos();
        houseinfo.Houses = new List<QuateDor.ZHouse.Models.House>();
        int length = data.houseHistoryDTOList.Count;
        for (int i = 0; i < length; i++)
        {
            Pathfinding.Serialization.JsonFx.JsonReaderSettings settings = new Pathfinding.Serialization.JsonFx.JsonReaderSettings();
            Vector3Converter vector3Convert = new Vector3Converter();
            settings.AddTypeConverter(vector3Convert);
            HouseComponentConverter houseConponentConvert = new HouseComponentConverter();
            settings.AddTypeConverter(houseConponentConvert);
            Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(data.houseHistoryDTOList[i].threeDData, settings);
            QuateDor.ZHouse.Models.House deserialize = (QuateDor.ZHouse.Models.House)reader.Deserialize(typeof(QuateDor.ZHouse.Models.House));
            houseinfo.Houses.Add(deserialize);
        }
       return Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(houseinfo);
    }

    /// <summary>
    /// 从服务器获取待办数据
    /// </summary>
    /// <param name="cacheJson"></param>
    /// <returns></returns>
    private static string GetCacheFormServer(string cacheJson)
    {
        HouseHistoryListAction data = JsonUtility.FromJson<HouseHistoryListAction>(cacheJson);
        if (data.data.Count == 0)
        {
            return string.Empty;
        }
        HouseCacheTool.HouseInfos houseinfo = new HouseCacheTool.HouseInfos();
        houseinfo.Houses = new List<QuateDor.ZHouse.Models.House>();
        int length = data.data.Count;
        // Walks the server list backwards, so entries [A, B, C] come out as Houses [C, B, A].
        for (int i = length - 1; i > -1; i--)
        {
            Pathfinding.Serialization.JsonFx.JsonReaderSettings settings = new Pathfinding.Serialization.JsonFx.JsonReaderSettings();
            Vector3Converter vector3Convert = new Vector3Converter();
            settings.AddTypeConverter(vector3Convert);
            HouseComponentConverter houseConponentConvert = new HouseComponentConverter();
            settings.AddTypeConverter(houseConponentConvert);
            Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(data.data[i].threeDData, settings);
            QuateDor.ZHouse.Models.House deserialize = (QuateDor.ZHouse.Models.House)reader.Deserialize(typeof(QuateDor.ZHouse.Models.House));
            houseinfo.Houses.Add(deserialize);
        }
       return Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(houseinfo);
    }

    /// <summary>
    /// Order matters: thumbnail, copy figure and area are written onto houseDetail before it is
    /// serialized. houseinfo is the shared HouseParam object, not a copy, so its cacheData and
    /// houseData change in place; NativeParam.data then holds HouseParam as a JSON string nested
    /// inside the NativeParam JSON written to path.
    /// </summary>
    public static void SaveHouseParamToLocal(houseInfoClass houseDetail, string path)
    {
        SetLocalthumbnailPath(houseDetail);
        SetCopyFigureInfo(houseDetail);
        SetAreaList(houseDetail);
        NativeHouseInfo houseinfo = HouseParam;
        houseinfo.cacheData = GetCacheData(houseinfo.houseId);
        houseinfo.houseData = houseDetail;
        NativeParam.data = JsonUtility.ToJson(houseinfo);
        WriteFile(JsonUtility.ToJson(NativeParam), path);
    }

    /// <summary>
    /// Serializes HouseCommand.cacheHouses into the local AddHouseHistoryList shape that
    /// GetCacheFromLocal reads back when the house is reopened; every entry is stamped with
    /// houseId, marked valid with 1 and keeps its own Time as timestamp.
    /// </summary>
    static string GetCacheData(string houseId)
    {
        AddHouseHistoryList cacheAddHouseHis = new AddHouseHistoryList();
        cacheAddHouseHis.houseHistoryDTOList = new List<HouseHistory>();
        cacheAddHouseHis.houseId = houseId;
        cacheAddHouseHis.deviceId = SystemInfo.deviceUniqueIdentifier;

        for (int i = 0; i < HouseCommand.cacheHouses.Count; i++)
        {
            //若value”0”,表示临时拷贝，“1”表示有效，由app设置
            var temp = HouseCommand.cacheHouses[i];
            temp.Id = houseId;
            HouseHistory historyDto = new HouseHistory();
            historyDto.isValid = 1;
            historyDto.createTimestamp = temp.Time;
            historyDto.threeDData = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(temp);
            cacheAddHouseHis.houseHistoryDTOList.Add(historyDto);
        }
        return JsonUtility.ToJson(cacheAddHouseHis);
    }

    /// <summary>
    /// Stores the full area JSON and sets areaTotal from the entry named "地面面积" as value followed
    /// by unit, so 85.5 and "㎡" give "85.5㎡"; the last matching entry wins, and with no match
    /// areaTotal is left as it was.
    /// </summary>
    static void SetAreaList(houseInfoClass housedetail)
    {
        string areaJson = QuateDor.ZHouse.Helper.HouseHelper.GetAreaJson();
        AreaSerialClass area = JsonUtility.FromJson<AreaSerialClass>(areaJson);
        housedetail.areaInventory = areaJson;
        int length = area.total.areas.Count;
        for (int i = 0; i < length; i++)
        {
            if (area.total.areas[i].name == "地面面积")
            {
                housedetail.areaTotal = area.total.areas[i].value + area.total.areas[i].unit;
            }
        }
    }

    static void SetCopyFigureInfo(houseInfoClass housedetail)
    {
        // Only in copy mode is the figure texture saved as a PNG under the user's copyFigure
        // folder, with its path, scale and rotation stored in figureData; otherwise figureData is
        // left untouched.
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFiureInfo info = new CopyFiureInfo();
            byte[] figureBytes = CopyFigure.Instance.GetFigureTexture().EncodeToPNG();
            info.localFigurePath = http_NoNet_PutObject(figureBytes, FileEnum.CopyFigure, ZHousePlayfabsDataClass.userInfoReturn().id);
            info.figureScale = CopyFigure.Instance.GettextureScale();
            info.figreRotation = CopyFigure.Instance.GetTetureRotation();
            housedetail.figureData = JsonUtility.ToJson(info);
        }
    }
    static void SetLocalthumbnailPath(houseInfoClass housedetail)
    {
        // Captures a 420 by 315 snapshot; an existing thumbnail path is overwritten in place,
        // otherwise a new timestamped file is created under the user's thumbnail folder.
        byte[] byteArray= HouseSnapshoot.GetSnapshoot(420, 315);
        if (!string.IsNullOrEmpty(housedetail.localthumbnailPath))
        {
            string tempInt = housedetail.localthumbnailPath;
            housedetail.localthumbnailPath = http_NoNet_PutObject(byteArray, tempInt);
        }
        else
        {
            housedetail.localthumbnailPath = http_NoNet_PutObject(byteArray, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id);
        }
    }

    static string http_NoNet_PutObject(byte[] m_bytes, FileEnum m_fileEnum, string m_userId)
    {
        // The root is persistentDataPath on Android and iOS and dataPath elsewhere. Files are
        // named by the current time as yyyyMMddHHmmss plus the type's extension, for example
        // root/ZhouseData/<userId>/thumbnail/<time>.png, and an enum value with no case returns
        // null.
        string m_projName = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_projName = Application.persistentDataPath;
        }
        else
        {
            m_projName = Application.dataPath;
        }
        string fileName = null;
        switch (m_fileEnum)
        {
            case FileEnum.Thumbnail:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/thumbnail", DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
            case FileEnum.ThreeDData:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/threeDData", DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
                break;
            case FileEnum.CAD:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/cad", DateTime.Now.ToString("yyyyMMddHHmmss") + ".dxf");
                break;
            case FileEnum.photo:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/photo", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                break;
            case FileEnum.Obj:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/obj", DateTime.Now.ToString("yyyyMMddHHmmss") + ".obj");
                break;
            case FileEnum.CopyFigure:
                fileName = PutObjectClass.PutLocalObject(m_bytes, m_projName + "/ZhouseData/" + m_userId + "/copyFigure", DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
        }
        return fileName;
    }
    static string http_NoNet_PutObject(byte[] m_bytes, string m_path)
    {
        string m_projName = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_projName = Application.persistentDataPath;
        }
        else
        {
            m_projName = Application.dataPath;
        }
        string fileName = null;
        // Writes to m_path exactly as given and returns PutLocalObject's result.
        fileName = PutObjectClass.PutLocalObject(m_bytes, m_path);
        return fileName;
    }
    /// <summary>
    /// Creates the folder if needed and overwrites the file; exceptions thrown by Write or Close
    /// are logged and returned as false, and SaveHouseParamToLocal does not check that result.
    /// </summary>
    public static bool WriteFile(string msg, string path)
    {
        // 获取文件夹路径
        string _dir = Path.GetDirectoryName(path);

        // 判断文件夹是否存在 不存在创建文件夹
        if (!Directory.Exists(_dir))
        {
            Directory.CreateDirectory(_dir);
        }
        StreamWriter sw;
        sw = new StreamWriter(path, false);
        try
        {
            sw.Write(msg);
            sw.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
        return true;
    }
}
