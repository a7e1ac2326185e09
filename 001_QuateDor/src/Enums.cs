/// <summary>
/// Shared enumerations for customer categories, debug codes, file kinds, line direction, platform,
/// run type, shot style, sort order, camera or photo choice, URL keys, view modes and blteethType
/// states. Every member has an explicit value, so adding a member does not renumber the others.
/// ViewMode is the only bit-flag set.
/// </summary>
public enum CustomerReturnType
{
    BedRoom = 0,
    liveRoom = 1,
    Tollet = 2,
    Decoration = 3,
    familyMember = 4,
    OwerOccupation = 5,
}

public enum DebugType
{
    Phone = 0,
    PassWordNull = 1,
    PassWordLength = 2,
    NoUser = 3,
    VerifNoFail = 4,
    VerifNoNull = 5,
    VerifNoError = 6,
    HaveTheUser = 7,
    RegisterFail = 8,
    ResetPassWordFail = 9,
}

public enum FileEnum
{
    Thumbnail = 0,
    ThreeDData = 1,
    CAD = 2,
    Obj = 3,
    photo = 4,
    CopyFigure = 5,
    None = 6,
}

public enum LineDirection
{
    Horezontal = 0,
    Vertical = 1,
    Other = 2,
}

public enum Platform
{
    android = 0,
    ios = 1,
    ipad = 2,
    win = 3,
    mac = 4,
}

public enum RunType
{
    debug = 0,
    Release = 1,
}

public enum ShotStyle
{
    Edite = 0,
    Revise = 1,
}

public enum SortEnum
{
    order = 0,
    desc = 1,
}

public enum TakePhotoNativeType
{
    OpenCamera = 0,
    OpenPhoto = 1,
}

public enum UrlEnum
{
    userCheckPhone = 0,
    userSendVerification = 1,
    userRegister = 2,
    userLogin = 3,
    userSave = 4,
    userResetPassWord = 5,
    userInfoRevise = 6,
    userFeedBack = 7,
    guide = 8,
    appVersion = 9,
    houseGetList = 10,
    orientation = 11,
    houseGetDetail = 12,
    houseListSync = 13,
    houseDel = 14,
    customerInfoSave = 15,
    customerInfoDetail = 16,
    UpImage = 17,
    activateCode = 18,
    getToken = 19,
    SaveCustomCAD = 20,
    GetCustomCAD = 21,
    SaveOrUpdatePhotoProject = 22,
    DeletePhotoProject = 23,
    SaveOrUpdatePhoto = 24,
    DeletePhoto = 25,
    SyncPhotoProject = 26,
    PhotoProjectInfo = 27,
    PhotoListsInfo = 28,
    ShopStore = 29,
    Location_log = 30,
    LoginOut = 31,
    HouseHistorys = 32,
    HouseHistoryList = 33,
    Collect = 34,
    UnCollect = 35,
    ListByPassportId = 36,
}

/// <summary>
/// Each single mode owns one bit, from 1 to 2048, so modes combine with | and are tested with
/// &amp;. None is 0 and holds no bit.
/// </summary>
[System.Flags]
public enum ViewMode
{
    None = 0,
    Draw = 1,
    Top = 2,
    Vertical = 4,
    Orientation = 8,
    AreaList = 16,
    Edit = 32,
    View3D = 64,
    SunshineAnalysis = 128,
    PlanLayout = 256,
    PlayerCamera = 512,
    HandpaintedMode = 1024,
    SuspendedCeiling = 2048,
    /// <summary>
    /// Union of the seven 2D bits: 1+2+4+8+16+256+2048 = 2335, so (mode &amp; _2D) != 0 tells
    /// whether any 2D mode is set.
    /// </summary>
    _2D = Draw | Top | Vertical | Orientation | AreaList | PlanLayout | SuspendedCeiling,
    /// <summary>
    /// Union of the five 3D bits: 32+64+128+512+1024 = 1760. It shares no bit with _2D, so each
    /// single mode falls in exactly one group.
    /// </summary>
    _3D = Edit | View3D | SunshineAnalysis | PlayerCamera | HandpaintedMode,
}

public enum blteethType
{
    NoConn = 0,
    Conning = 1,
    Conned = 2,
    closeing = 3,
}
