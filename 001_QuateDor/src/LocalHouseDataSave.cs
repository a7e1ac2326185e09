/*
 * Saves the drawn house. SaveLocalData writes local backups through CreateLocalDataFile, skipping
 * auto saves when nothing changed since the snapshot in lastTimeSaveData. InitHouseinfo,
 * SetHouseinfo and initLocalHouseData fill a houseInfoClass record with user, location, area, 3D,
 * CAD and copy-figure data. InitHouseinfo must run first so the record exists; SetHouseinfo then
 * calls initLocalHouseData. Files go up through PutObjectClass.PutObject, and the 3D data is
 * written locally when the upload returns null.
 */
using System;
using QuateDor.ZHouse.Helper;
using UnityEngine;

public class LocalHouseDataSave : Singleton<LocalHouseDataSave>
{
    houseInfoClass Houseinfo;
    //保储存上次保存的数据字符串(用来找到数据是否发生变化的依据)

    string lastTimeSaveData = string.Empty;

    public string GetLastSaveJson()
    {
        return lastTimeSaveData;
    }

    public void SetLastTimeSaveDataJson(string data)
    {
        lastTimeSaveData = data;
    }

    /// <summary>
    /// Auto saves compare the current used-data JSON with the stored snapshot and save only when it
    /// differs. Any other type, hand included, always saves. Each save is followed by a refresh of
    /// the UI list.
    /// </summary>
    public void SaveLocalData(string createtype)
    {
        if (createtype.ToUpper().Equals("AUTO"))
        {
            if (!lastTimeSaveData.Equals(HouseHelper.ToJsonUsedData()))
            {
                InsertDataToDB(createtype);
                Singleton<CreateLocalDataFile>.Instance.RefreashUIData();
                // Set even when InsertDataToDB wrote nothing because House was null, so the next
                // auto save compares against this state.
                SetLastTimeSaveDataJson(HouseHelper.ToJsonUsedData());
                
            }
        }
        else
        {
            InsertDataToDB(createtype);
            Singleton<CreateLocalDataFile>.Instance.RefreashUIData();
        }
    }

    /// <summary>
    /// Without a house no backup is written.
    /// </summary>
    private void InsertDataToDB(string createtype)
    {
        if (HouseHelper.House != null)
        {
            Singleton<CreateLocalDataFile>.Instance.CreateDataFile(createtype);
        }
    }


    void InitHouseinfo()
    {
        // Starts from a fresh record. A house without an id, or no house at all, gets
        // "createnewdataid", the same default id the backup folder uses.
        Houseinfo = new houseInfoClass();
        if (HouseHelper.House != null)
        {
            if (!string.IsNullOrEmpty(HouseHelper.House.Id))
            {
                Houseinfo.id = HouseHelper.House.Id;
            }
            else
            {
                Houseinfo.id = "createnewdataid";
            }

        }
        else
        {
            Houseinfo.id = "createnewdataid";
        }

        Houseinfo.userId = Houseinfo.operateBy = ZHousePlayfabsDataClass.userInfoReturn().id;
        Houseinfo.customerInfoId = string.Empty;

        Houseinfo.community = string.Empty;
        Houseinfo.floor = string.Empty;
        Houseinfo.houseType = string.Empty;
        Houseinfo.address = string.Empty;
        Houseinfo.cadPath = string.Empty;
        Houseinfo.fbxPath = string.Empty;
        Houseinfo.thumbnailPath = string.Empty;
        Houseinfo.threeDDataPath = string.Empty;
        Houseinfo.threeDData = string.Empty;
        Houseinfo.areaInventory = string.Empty;

        Houseinfo.areaTotal = string.Empty;
        // createDate uses a readable "yyyy-MM-dd HH:mm:ss" stamp, unlike the compact stamp used in
        // file names.
        Houseinfo.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Houseinfo.sync = true;
        Houseinfo.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        Houseinfo.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId ;
        Houseinfo.lat = Input.location.lastData.latitude.ToString();
        Houseinfo.lng = Input.location.lastData.longitude.ToString();
    }

    void SetHouseinfo()
    {




        // The area JSON is read twice, once parsed and once stored raw. areaTotal is the value
        // plus unit of the entry named "地面面积" (floor area); if several match, the last one wins,
        // and it stays empty if none matches.
        AreaSerialClass areaSerial = JsonUtility.FromJson<AreaSerialClass>(HouseHelper.GetAreaJson());
        Houseinfo.areaInventory = HouseHelper.GetAreaJson();
        for (int i = 0; i < areaSerial.total.areas.Count; i++)
        {
            if (areaSerial.total.areas[i].name == "地面面积")
            {
                Houseinfo.areaTotal = areaSerial.total.areas[i].value + areaSerial.total.areas[i].unit;
            }
        }


        initLocalHouseData();


    }


    void initLocalHouseData()
    {
        // Uploads the 3D JSON as UTF-8 bytes; a null path from the upload falls back to a local
        // copy under ZhouseData.
        byte[] bytesThreeDData = System.Text.Encoding.UTF8.GetBytes(HouseHelper.ToJson());
        Houseinfo.threeDDataPath = http_PutObject(bytesThreeDData, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        if (Houseinfo.threeDDataPath == null)
        {
            Houseinfo.threeDDataPath = http_NoNet_PutObject(bytesThreeDData, FileEnum.ThreeDData, ZHousePlayfabsDataClass.userInfoReturn().id);
        }


        Houseinfo.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Houseinfo.threeDData = HouseHelper.ToJson();

        // The CAD export is labelled with the nickname, or with the phone number when the nickname
        // is empty.
        if (ZHousePlayfabsDataClass.userInfoReturn().nickname!= string.Empty)
        {
            Houseinfo.cadData = HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().nickname, Houseinfo.community);
        }
        else
        {
            Houseinfo.cadData = HouseHelper.ToDXF(ZHousePlayfabsDataClass.userInfoReturn().phone, Houseinfo.community);
        }
        Houseinfo.orientation = HouseHelper.House.RotationCompass.ToString();
        Houseinfo.lat = Input.location.lastData.latitude.ToString();
        Houseinfo.lng = Input.location.lastData.longitude.ToString();
        Houseinfo.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        Houseinfo.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;

        // Community and floor are converted to half-width characters before storing.
        Houseinfo.community = ToDBC(Houseinfo.community);
        Houseinfo.floor = ToDBC(Houseinfo.floor);

        // In copy mode the reference image is encoded to PNG and stored both remotely and locally,
        // along with its scale and rotation, and copy mode is then closed.
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFiureInfo info = new CopyFiureInfo();
            info.figurePath = http_PutObject(CopyFigure.Instance.GetFigureTexture().EncodeToPNG(), FileEnum.CopyFigure, ZHousePlayfabsDataClass.userInfoReturn().id);
            info.localFigurePath = http_NoNet_PutObject(CopyFigure.Instance.GetFigureTexture().EncodeToPNG(), FileEnum.CopyFigure, ZHousePlayfabsDataClass.userInfoReturn().id);
            info.figureScale = CopyFigure.Instance.GettextureScale();
            info.figreRotation = CopyFigure.Instance.GetTetureRotation();
            Houseinfo.figureData = JsonUtility.ToJson(info);
            CopyFigure.Instance.CloseCopyMode();
        }
    }


    /// <summary>
    /// 把输入的文本 全角转半角
    /// </summary>
    /// <param name="input">输入的文本</param>
    /// <returns>半角字符串</returns>

    private static string ToDBC(string input)
    {
        // Example: full-width 'Ａ' (65313) lies in 65281–65374 and becomes 65313 − 65248 = 65,
        // which is 'A'. Characters outside that range, other than 12288, are left unchanged.
        char[] c = input.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            //半角的空格是32,全角的是 十进制的12288
            if (c[i] == 12288)
            {
                c[i] = (char)32;
                continue;
            }
            // 其他半角字符的Unicode 编码 范围 在 65281-65374之间, % 对应的半角编码 是65285, 所以 unicode在65281-65375 之间 都是全角
            else if (c[i] > 65280 && c[i] < 65375)
                c[i] = (char)(c[i] - 65248); //减去这个差 就变成 半角了
        }
        return new string(c);
    }




    string http_PutObject(byte[] m_bytes,FileEnum m_fileEnum,string m_userId)
    {
        string str = null;

        // Each kind goes under its own key prefix, then the user id and a second-resolution
        // timestamp; kinds not listed return null.
        switch (m_fileEnum)
        {
            case FileEnum.Thumbnail:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "thumbnail/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
            case FileEnum.ThreeDData:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "threeDData/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
                break;
            case FileEnum.CAD:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "cad/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dxf");
                break;
            case FileEnum.photo:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "photo/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                break;
            case FileEnum.Obj:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "Obj/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".Obj");
                break;
            case FileEnum.CopyFigure:
                str = PutObjectClass.PutObject(BytesToStream(m_bytes), "copyFigure/" + m_userId + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
            default:
                break;
        }
        return str;
    }

    System.IO.Stream BytesToStream(byte[] bytes)
    {
        System.IO.Stream stream = new System.IO.MemoryStream(bytes);

        return stream;
    }

    string http_NoNet_PutObject(byte[] m_bytes, FileEnum m_fileEnum, string m_userId)
    {
        string saveRootPath = string.Empty;
        // iOS and Android players save under persistentDataPath; other platforms save under
        // Application.dataPath.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            saveRootPath = Application.persistentDataPath;
        }
        else
        {
            saveRootPath = Application.dataPath;
        }

        string str = null;

        // Uses the same per-kind layout as the upload, with one folder per kind under
        // ZhouseData/<user>; unlisted kinds return null.
        switch (m_fileEnum)
        {
            case FileEnum.Thumbnail:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/thumbnail", DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
            case FileEnum.ThreeDData:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/threeDData", DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
                break;
            case FileEnum.CAD:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/cad", DateTime.Now.ToString("yyyyMMddHHmmss") + ".dxf");
                break;
            case FileEnum.photo:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/photo", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                break;
            case FileEnum.Obj:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/obj", DateTime.Now.ToString("yyyyMMddHHmmss") + ".obj");
                break;
            case FileEnum.CopyFigure:
                str = PutObjectClass.PutLocalObject(m_bytes, saveRootPath + "/ZhouseData/" + m_userId + "/copyFigure", DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
                break;
            default:
                break;
        }

        return str;
    }
}
