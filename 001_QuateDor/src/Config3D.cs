/*
 * Shared constants and static defaults for the house editor: version markers, unit conversions,
 * camera and screen presets, colours for drawing states, ordered parameter-name lists per
 * component kind built from the EditParams enum, default sizes, and Y offsets that stack 2D
 * layers. Most entries are public static fields rather than const, so any caller can reassign them
 * at run time and every later reader sees the change. WALL_TICKNESS is the exception: it reads the
 * current wall thickness from the HouseDrawingModel singleton on each access instead of holding a
 * value. ConfigNameToLayer gathers layer name strings, and DebugHelper marks positions with small
 * spheres and logs a GC handle value.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;
using UnityEngine.Networking;
using DG.Tweening;
using System.Security.Cryptography;
using System;

/// <summary>
/// Every member shown is const or static, so the class is used as a holder and is never needed as
/// an instance.
/// </summary>
public class Config3D
{
    #region 配置区域

    /// <summary>
    /// Const values are copied into each calling assembly at compile time, so changing one requires
    /// those callers to be rebuilt before they see the new number.
    /// </summary>
    public const float version = 2.1f;
    public const float MID_DRAW_VERSION = 2.0f; // 中间版本 根据这个判断是否是中间版

    public const string RECORD = "Record";
    public const string POINT_FLAG = "----";

    public const string ENTER_DOOR = "DOOR";

    /// <summary>
    /// A tolerance of 1e-05 in metre units becomes 0.01 once scaled by METER_TO_MILLIMETER (1e-05 ×
    /// 1000), that is one hundredth of a millimetre.
    /// </summary>
    public const float DATA_ACCURACY_LIMIT = 1e-05f;
    #endregion

    #region 尺寸配置


    /// <summary>
    /// Vector3 is a struct, so reading this field yields a copy. Assigning a new Vector3 to the
    /// field, however, changes the marker value for every later comparison made against it.
    /// </summary>
    public static Vector3 UnInitVector3 = new Vector3(-1000,-1000,-1000);

    public static Vector3 EyeInitVector3 = new Vector3(-100,100,-100);// 朝向编辑画布

    /// <summary>
    /// Worked pair: WALL_HEIGHT 2.8 × 1000 gives 2800, and 240 × MILLIMETER_TO_METER gives 0.24,
    /// the thickness used in DoorSize.
    /// </summary>
    public const int METER_TO_MILLIMETER = 1000;
    public const float MILLIMETER_TO_METER = 0.001f;
    /// <summary>
    /// Seven units above the origin with an Euler rotation of 90 on X, the camera's forward vector
    /// points straight down the Y axis onto the plan.
    /// </summary>
    public static Vector3 CameraMainPos = new Vector3(0, 7, 0);
    public static Vector3 CameraMainRot = new Vector3(90, 0, 0);
    public static Vector2 Camera3DAngle = new Vector2(-15, 35);
    /// <summary>
    /// Both sizes are portrait pixel dimensions. Their aspect ratios differ: 750/1334 ≈ 0.562
    /// against 1536/2048 = 0.75.
    /// </summary>
    public static Vector2 PhoneSize = new Vector2(750, 1334);
    public static Vector2 IpadSize = new Vector2(1536, 2048);
    /// <summary>
    /// In Unity the orthographic size is half the vertical view height, so 6 shows a band 12 world
    /// units tall.
    /// </summary>
    public const float DefaultOrthographicSize = 6; // 2D 模式下
    // 单位名称
    public const string SQUARE_METER = "㎡";
    public const string METER = "m";
    public const string GROUND_AREA = "地面面积";
    public const string GROUND_PERIMETER = "地面周长";
    public const string WALLFACE_AREA = "墙面面积";
    public const string DOORANDWINDOW_AREA = "门窗面积";
    // 颜色
    public static Color Camera2DBackgroundColor = new Color32(255, 255, 255, 255);
    #region 户型基本 色值
    /// <summary>
    /// Color32 converts implicitly to Color by dividing each byte by 255, so (255, 127, 52) becomes
    /// roughly (1, 0.498, 0.204).
    /// </summary>
    public static Color DrawingColor = new Color32(255, 127, 52, 255);
    public static Color DrawDoneWallColor = new Color32(102, 102, 102, 255);
    public static Color SizeColor = new Color32(90, 90, 90, 255);
    public static Color CloseLineColor = new Color32(220, 220, 220, 255);
    public static Color ComponentColor = new Color32(128, 128, 128, 255);
    public static Color PillarBaseColor = new Color32(52, 52, 52, 255);
    public static Color BeamBaseColor = new Color32(119, 155, 213, 255);
    public static Color SelectColor = Color.red;
    #endregion

    public static Color WallBearingColor = Color.black;
    /// <summary>
    /// This colour is built from floats rather than Color32. Its alpha of 195/255 ≈ 0.765 makes the
    /// furniture highlight partly transparent, while the Color32 entries above it are fully opaque.
    /// </summary>
    public static Color FurinitureSelectColor = new Color(248f / 255f,102f / 255f,16f/255f,195f/255f);
    public static Color SelectRoomColor = new Color32(255, 240, 240, 255);
    public static Color RoomColor = new Color32(238, 238, 238, 255);
    public static Color RoomWhiteColor = new Color32(243, 251, 255, 255);
    public static Color RoomEditColor = new Color32(102, 102, 102, 255);
    public static Color RoomLabelColor = new Color32(243, 107, 27, 255);
    public static Color RoomSelectLabelColor = Color.red;
    public static Color DragRoomColor = Color.red;
    public static Color HouseColor = new Color32(175, 175, 175, 255);
    public static Color SnapshotColor = Color.white;

    // text UI配置        
    public static float SizeOffset = 0.12f;
    /// <summary>
    /// As a static int rather than a const, the value can be changed at run time. Code that has
    /// already read it keeps the old number.
    /// </summary>
    public static int FONT_SIZE = 18;
    public static string ViewModel = "MY";
    #region 距离配置


    // 户型基本参数
    public static float WALL_TICKNESS { get { return  Singleton<HouseDrawingModel>.Instance.WallThickness;} } // 墙体厚度	
    /// <summary>
    /// The other size entries that also hold 2.8 are separate copies, so changing WALL_HEIGHT does
    /// not update CurveWallSize or PillarBaseSize.
    /// </summary>
    public static float WALL_HEIGHT = 2.8f;	                                                  // 墙体默认高度 默认
    /// <summary>
    /// Each list is built once, when the type is initialised, from the enum member names via
    /// ToString, and keeps the order written. The arrays are shared and mutable, so changing an
    /// element affects every user.
    /// </summary>
    public static string[] WALLPUBLIC_PARAMS = new string[] { EditParams.墙长.ToString() };
    public static string[] WALL_PARAMS = new string[] { EditParams.墙长.ToString(), EditParams.墙厚.ToString(), EditParams.墙高.ToString(), EditParams.墙长备注.ToString() };
    public static string[] CURVE_WALL_PARAMS = new string[] { EditParams.长度.ToString(), EditParams.边距.ToString(), EditParams.深度.ToString(), EditParams.高度.ToString() };
    /// <summary>
    /// DOOR_BASE_PARAMS holds four entries. WINDOW_BASE_PARAMS matches it and adds EditParams.距地 as
    /// a fifth entry.
    /// </summary>
    public static string[] DOOR_BASE_PARAMS = new string[] { EditParams.宽度.ToString(), EditParams.边距.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString() }; // 门CS参数  
    public static string[] WINDOW_BASE_PARAMS = new string[] { EditParams.宽度.ToString(), EditParams.边距.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString(), EditParams.距地.ToString() }; // 窗CS参数 
    /// <summary>
    /// The same five entries appear in WINDOW_BASE_PARAMS, but this is a separate array, so editing
    /// one does not touch the other.
    /// </summary>
    public static string[] BAY_WINDOW_PARAMS = new string[] { EditParams.宽度.ToString(), EditParams.边距.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString(), EditParams.距地.ToString() }; // 飘窗CS参数 
    public static string[] PILLAR_BASE_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.厚度.ToString(), EditParams.宽度.ToString() }; // 柱子CS参数 
    /// <summary>
    /// The names match PILLAR_BASE_PARAMS, but 宽度 and 厚度 appear in the opposite order, so
    /// position-based lookups differ between the two lists.
    /// </summary>
    public static string[] SQUARELANDMARK_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString() }; // 四方角标
    public static string[] FLOOR_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString(), EditParams.距地.ToString() }; // 楼板CS参数
    public static string[] STRAIGHT_LADDER_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString() }; // 直角梯CS参数 
    public static string[] BEAM_BASE_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.长度.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString(), EditParams.距地.ToString() }; // 梁CS参数
    /// <summary>
    /// The names and order here are the same as WINDOW_BASE_PARAMS, held in a distinct array.
    /// </summary>
    public static string[] WALL_MARK_PARAMS = new string[] { EditParams.宽度.ToString(), EditParams.边距.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString(), EditParams.距地.ToString() }; // 墙面标记CS参数
    public static string[] FLOOR_MARK_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.直径.ToString() }; // 地面标记CS参数
    public static string[] AIRCONDITIONING_PARAMS = new string[] { EditParams.长度.ToString(), EditParams.边距.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString(), EditParams.距地.ToString() }; // 空调CS参数 
    public static string[] RAILING_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.厚度.ToString(), EditParams.高度.ToString()}; // 栏杆CS参数
    // 家具的基本参赛
    public static string[] FURNITURE_BASE_PARAMS_TOP = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString(), EditParams.距顶.ToString() }; // 组合床CS参数
    public static string[] FURNITURE_BASE_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString() }; // 家具通用CS参数
    public static string[] FURNITURE_WINDOWAC_PARAMS = new string[] { EditParams.边距.ToString(), EditParams.距地.ToString(), EditParams.高度.ToString(), EditParams.宽度.ToString(), EditParams.厚度.ToString() }; // 窗式空调CS参数
    /// <summary>
    /// The list holds four margin names, 边距1 to 边距4, followed by 高度, five entries in all.
    /// </summary>
    public static string[] Suspended_Ceiling_PARAMS = new string[] { EditParams.边距1.ToString(), EditParams.边距2.ToString(), EditParams.边距3.ToString(), EditParams.边距4.ToString(), EditParams.高度.ToString() };// 吊顶CS参数
    public static string[] PAVING_PARAMS = new string[] { EditParams.地板长度.ToString(), EditParams.地板宽度.ToString() }; // 贴图的CS参数
    #endregion

    #region 物体尺寸
    // 户型基本尺寸
    public static Vector3 RectRoomsSize = new Vector3(0.88f, 0f, 0.88f);	                              // 房间地面尺寸
    /// <summary>
    /// DoubleOpenDoorSize holds identical numbers but is a separate field, so adjusting one leaves
    /// the other unchanged.
    /// </summary>
    public static Vector3 DoorSize = new Vector3(0.9f, 2.1f, 0.24f);	                                           // 门默认尺寸
    public static Vector3 DoubleOpenDoorSize = new Vector3(0.9f, 2.1f, 0.24f);	                                           // 双开门默认尺寸
    public static Vector3 WindowBaseSize = new Vector3(1.5f, 1.6f, 0.24f);	                                           // 窗默认尺寸
    public static Vector3 CurveWallSize = new Vector3(0.88f, 2.8f, 0.3f);
    public static Vector3 PillarBaseSize = new Vector3(0.6f, 2.8f, 0.6f);	                                           // 柱尺寸
    public static Vector3 BeamBaseSize = new Vector3(0.3f, 0.4f, 1f);                                             // 梁尺寸
    public static Vector3 BayWindowSize = new Vector3(1f, 1.9f, 0.6f);	// 飘窗尺寸
    public static Vector3 FloorMarkSize = new Vector3(0.2f, 0.2f, 0.2f);                                           // 地面贴图标记尺寸	
    public static Vector3 WallMarkSize = new Vector3(0.2f, 0.1f, 0.1f);
    /// <summary>
    /// The Z value of 1.2 acts only as a placeholder length. The inline comment says the real
    /// length is taken when the wall is placed.
    /// </summary>
    public static Vector3 InnerWallSize = new Vector3(0.12f, 2.8f, 1.2f);	                                           // 长度暂时没有，根据摆放时候获取
    public static Vector3 AirConditioningSize = new Vector3(1.2f,0.8f,0.55f);
    public static Vector3 RailingSize = new Vector3(0.8f,1.2f,0.24f);//  栏杆尺寸 
    // 家具的基本尺寸
    public static Vector3 CribStyleSize = new Vector3(3f, 1.95f, 1.36f);
    public static Vector3 DresserStyleSize = new Vector3(1f, 1.56f, 0.45f);
    public static Vector3 SingleBedStyleSize = new Vector3(1.465f, 1.12f, 1.99f);
    public static Vector3 BedStyleSize = new Vector3(1.94f, 1.1f, 2.24f);
    public static Vector3 WardrobeStyleSize = new Vector3(2.815f, 2.85f, 0.6f);
    public static Vector3 NightstandStyleSize = new Vector3(0.74f, 0.54f, 0.48f);
    public static Vector3 BookcaseStyleSize = new Vector3(1.98f, 2.53f, 0.35f);
    public static Vector3 ComputerDeskStyleSize = new Vector3(1.38f, 0.75f, 0.6f);
    public static Vector3 LoungeChairStyleSize = new Vector3(0.75f, 0.93f, 0.84f);
    public static Vector3 DeskStyleSize = new Vector3(1.12f, 0.75f, 0.5f);
    public static Vector3 WindowACStyleSize = new Vector3(0.776f,0.32f,0.34f);
    public static Vector3 DrwersStyleSize = new Vector3(0.58f,0.8f,0.4f);

    public static Vector3 RCSofaStyleSize = new Vector3(2.68f, 1.13f, 2.48f);
    public static Vector3 AngleCabinetStyleSize = new Vector3(0.55f, 0.6f, 0.5f);
     public static Vector3 DoubleSofaStyleSize = new Vector3(1.6f, 0.78f, 0.86f);
     public static Vector3 FloorLampStyleSize = new Vector3(0.61f, 1.69f, 0.61f);
     public static Vector3 TVStyleSize = new Vector3(1.62f, 0.88f, 0.05f);
     public static Vector3 ThreePeopleSofaStyleSize = new Vector3(2.13f, 0.78f, 0.86f);
     public static Vector3 BarStyleSize = new Vector3(1.09f, 1f, 0.44f);
     public static Vector3 PortableACStyleSize = new Vector3(0.63f, 2f, 0.47f);
     public static Vector3 SingleSofaStyleSize = new Vector3(1.2f, 0.78f, 0.86f);
     public static Vector3 CoffeeTableStyleSize = new Vector3(1.01f, 0.41f, 0.47f);
     public static Vector3 TVCabinetStyleSize = new Vector3(2.14f, 0.32f, 0.52f);
     public static Vector3 LCSofaStyleSize = new Vector3(2.68f, 0.8f, 2.48f);
     public static Vector3 SquareTableStyleSize = new Vector3(2f, 0.73f, 1f);
     public static Vector3 RoundTableStyleSize = new Vector3(1.15f, 0.7f, 1.15f);
     public static Vector3 WineCabinetStyleSize = new Vector3(1.68f, 2.08f, 0.33f);
     public static Vector3 SideboardsStyleSize = new Vector3(1.6f, 0.81f, 0.416f);
    public static Vector3 ChairStyleSize = new Vector3(0.52f, 0.97f, 0.52f);
    public static Vector3 ITypeCabinetStyleSize = new Vector3(2.47f, 2.3f, 0.65f);
    public static Vector3 LTypeCabinetsStyleSize = new Vector3(2.28f, 2.6f, 1.3f);
    public static Vector3 KitchenCabinetStyleSize = new Vector3(2.47f, 0.7f, 0.4f);
    public static Vector3 FridgeStyleSize = new Vector3(0.91f, 1.78f, 0.72f);
    public static Vector3 StoveStyleSize = new Vector3(1f, 0.15f, 0.55f);
    public static Vector3 UTypeCabinetsStyleSize = new Vector3(2.58f, 2.9f, 1.92f);
    public static Vector3 ShowerRoomStyleSize = new Vector3(0.9f, 2f, 0.9f);
    public static Vector3 ShowerStyleSize = new Vector3(0.25f, 1.42f, 0.55f);
    public static Vector3 ToiletStyleSize = new Vector3(0.35f, 0.33f, 0.55f);
    public static Vector3 WashingMachineStyleSize = new Vector3(0.54f, 0.72f, 0.59f);
    public static Vector3 WashThePoolStyleSize = new Vector3(1.94f, 2f, 0.58f);
    public static Vector3 BathtubStyleSize = new Vector3(1.68f, 0.88f, 1.04f);
    public static Vector3 CurtainStyleSize = new Vector3(3.8f, 2.76f, 0.16f);
    public static Vector3 PlantStyleSize = new Vector3(0.3f, 0.73f, 0.27f);
    public static Vector3 ShoeboxStyleSize = new Vector3(1.2f, 1f, 0.3f);
    public static Vector3 BookshelfStyleSize = new Vector3(1.2f, 1.55f, 0.3f);
    public static Vector3 BaseboardStyleSize = new Vector3(0.54f, 0.01f, 0.1f);
    public static Vector3 FoldingScreenStyleSize = new Vector3(1.475f, 2.79f, 0.08f);
    public static Vector3 DoorStyleSize = new Vector3(0.97f, 2.06f, 0.5f);





    #endregion



    // 背景显示GameObject配置
    public static float HouseComponentY = 0f; // 物件
    /// <summary>
    /// The values stack plan layers below the component plane at 0 in this order: background
    /// −0.025, wall −0.05, door and window background −0.075, room −0.1, vertical room −0.15, copy
    /// −0.24. With the camera looking down from Y = 7, higher values sit nearer the camera and draw
    /// on top. Wall3DY alone lies above zero.
    /// </summary>
    public static float HouseComponentBgY = -0.025f; // 物件背景
    public static float Wall2DY = -0.05f; // 墙体
    public static float DoorDoorAndWindowBg2DY = -0.075f; // 门窗背景
    public static float RoomY = -0.1f; // 房间
    public static float VerticalRoomY = -0.15f; // 垂直房间背景
    public static float CoPyFigureY = -0.24f; // 复制背景
    public static float Wall3DY = 0.01f; // 3D墙体

    // debug
    public static Color[] DebugColor = new Color[]{Color.blue,Color.cyan,Color.green,Color.magenta,Color.red,Color.yellow
    ,Color.blue,Color.cyan,Color.green,Color.magenta,Color.red,Color.yellow,Color.blue,Color.cyan,Color.green,Color.magenta,Color.red,Color.yellow};

    // 墙倍数
    public static float TicknessMultiple = 1.5f;
    public static float TicknessHalf = 0.6f;
    #endregion

}

/// <summary>
/// The layer names are const strings. outWallLayer and uiLayer carry the same text, so any
/// comparison by value treats them as one.
/// </summary>
public class ConfigNameToLayer{
public const string littlemapLayer ="LittleMap";// 小地图
public const string d2Layer = "2D";
public const string moveLayer = "Move";
public const string groundLayer ="Ground";
public const string buildLayer = "Build";
public const string overLayer = "Over";
public const string outWallLayer = "OutWallLayer";
public const string uiLayer = "OutWallLayer";
}

/// <summary>
/// Debug helper that places primitive spheres in the scene to mark positions. Each call creates a
/// new GameObject, and nothing here destroys it.
/// </summary>
public class DebugHelper : Singleton<DebugHelper> {

     /// <summary>
     /// The name is a fresh GUID string, so repeated markers at the same point still get distinct
     /// names.
     /// </summary>
     public GameObject CreatePoint(Vector3 v)
    {
        return CreatePoint(System.Guid.NewGuid().ToString(),v);
    }

    /// <summary>
    /// A primitive sphere is one unit across, so the 0.1 scale makes a marker 0.1 units wide. The
    /// object is returned so the caller can recolour or remove it.
    /// </summary>
    public GameObject CreatePoint(string flag,Vector3 v)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        go.transform.position = v;
        go.name = flag;
        return go;
    }

    /// <summary>
    /// The vertex Id becomes the object name. A null vertex throws at v.Id before any sphere is
    /// made.
    /// </summary>
    public void CreateVertex(Vertex v)
    {
        CreateVertex(v.Id,v);
    }

    /// <summary>
    /// This overload builds the same marker as CreatePoint at v.P but returns nothing, so the
    /// caller has no reference to the created object.
    /// </summary>
    public void CreateVertex(string flag,Vertex v)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        go.transform.position = v.P;
        go.name = flag;
    }

    /// <summary>
    /// 获取内存地址方法
    /// </summary>
    /// <param name="o"></param>
    public static void GetMemory(object o)
    {
        // A weak handle is allocated, converted to an IntPtr, printed as uppercase hex with a 0x
        // prefix, and freed straight away so that no handle outlives the call.
        System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(o, System.Runtime.InteropServices.GCHandleType.WeakTrackResurrection);
        System.IntPtr q = System.Runtime.InteropServices.GCHandle.ToIntPtr(gch);
        Debug.Log("0x" + q.ToString("X"));
        gch.Free();
    }
}
