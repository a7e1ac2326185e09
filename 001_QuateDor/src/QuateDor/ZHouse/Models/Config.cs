/*
 * Holds project-wide constants and defaults: record markers, unit conversions, room property
 * labels, parameter labels per component kind, default component sizes and render heights. Default
 * sizes are read as component Size, with x the length along the axis, y the height and z the depth
 * across it. Most entries are static fields rather than const, so they can be changed at run time,
 * and every later reader sees the new value.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Config
    {
        //--------------------------------------------------项目配置------------------------------------------------
        //数据的版本信息
        public const float version = 1.0f;

        //record变量
        public const string RECORD = "Record";
        public const string POINT_FLAG = "----";
        public const string ENTER_DOOR = "DOOR";
        /// <summary>
        /// The two factors are reciprocal: 1.5 times 1000 is 1500, and 1500 times 0.001 is back to
        /// 1.5.
        /// </summary>
        public const int METER_TO_MILLIMETER = 1000; //米换算毫米单位
        public const float MILLIMETER_TO_METER = 0.001f; //毫米换算米为长度单位
        public const float DefaultOrthographicSize = 6f; //Camera 2D中Camera默认的 orthographicSize；


        //--------------------------------------------------房间属性------------------------------------------------

        //Defaults
        public static Vector3 UnInitVector3 = new Vector3(-1000, -1000, -1000);


        /// <summary>
        /// Default wall thickness, 0.12, in the same units as the sizes below.
        /// </summary>
        public static float SizeOffset = 0.120f; //墙体厚度的默认值

        /// <summary>
        /// The 2.8 heights in the default sizes below are separate literals, so changing
        /// WALL_HEIGHT does not change them.
        /// </summary>
        public static float WALL_HEIGHT = 2.800f; //墙体高度的统一值

        //房屋单位
        public const string SQUARE_METER = "㎡";
        public const string METER = "m";

        //房屋属性
        public const string GROUND_AREA = "地面面积"; //地面总面积
        public const string GROUND_PERIMETER = "地面周长"; //地面周长

        public const string WALLFACE_AREA = "墙面面积"; //墙面面积
        public const string DOORANDWINDOW_AREA = "门窗面积"; //门窗面积

        public const string CREATENEWDATAID = "createnewdataid";


        //------------------------------------------自定义参数默认值----------------------------------
        public static string[] WALL_PARAMS = {"墙长", "墙厚", "墙高"};
        /// <summary>
        /// Label arrays per component kind, with 3 to 6 entries each. For example, the wall labels
        /// are length, thickness and height, in that order.
        /// </summary>
        public static string[] CURVE_WALL_PARAMS = {"长度", "边距", "深度", "高度"};
        public static string[] DOOR_BASE_PARAMS = {"宽度", "边距", "厚度", "高度"};
        public static string[] WINDOW_BASE_PARAMS = {"宽度", "边距", "厚度", "高度", "距地"};
        public static string[] BAY_WINDOW_PARAMS = {"宽度", "边距", "厚度", "高度", "距地"};
        public static string[] PILLAR_BASE_PARAMS = {"边距1", "边距2", "高度", "宽度1", "宽度2"};
        public static string[] BEAM_BASE_PARAMS = {"边距1", "边距2", "长度", "宽度", "高度", "距地"};
        public static string[] WALL_MARK_PARAMS = {"宽度", "边距", "厚度", "高度", "距地"};
        public static string[] FLOOR_MARK_PARAMS = {"边距1", "边距2", "高度", "直径"};
        public static string[] AIRCONDITIONING_PARAMS = {"长度", "边距", "宽度", "高度", "距地"};
        public static string[] RAILING_PARAMS = {"边距1", "边距2", "宽度", "高度"};

        //构件的默认尺寸
        public static Vector3 RectRoomsSize = new Vector3(0.88f, 0, 0.88f);
        /// <summary>
        /// Used as defaults for component Size. For example, a door is 0.9 long, 2.1 high and 0.2
        /// deep.
        /// </summary>
        public static Vector3 DoorSize = new Vector3(0.9f, 2.1f, 0.2f);
        public static Vector3 PassDoorSize = new Vector3(0.9f, 2.1f, 0.2f);
        public static Vector3 DoubleOpenDoorSize = new Vector3(1.8f, 2.1f, 0.24f);
        public static Vector3 SlidingDoorSize = new Vector3(1.6f, 2.1f, 0.2f);
        public static Vector3 MotherGateDoorSize = new Vector3(1.2f, 2.1f, 0.2f);
        public static Vector3 RollingShutterDoorSize = new Vector3(1.8f, 2.2f, 0.2f);
        public static Vector3 WindowBaseSize = new Vector3(1.5f, 1.6f, 0.24f);
        public static Vector3 SlidingWindowSize = new Vector3(1.5f, 1.6f, 0.24f);
        public static Vector3 FloorWindowSize = new Vector3(1.5f, 2.5f, 0.2f);
        public static Vector3 WindowShadesSize = new Vector3(1, 1.9f, 0.2f);
        public static Vector3 CurveWallSize = new Vector3(0.88f, 2.8f, 0.3f);
        public static Vector3 PillarBaseSize = new Vector3(0.6f, 2.8f, 0.6f);
        public static Vector3 CylinderSize = new Vector3(0.6f, 2.8f, 0.6f);
        public static Vector3 AirConditionerSize = new Vector3(0.9f, 0.75f, 0.33f);
        public static Vector3 GroundHoleSize = new Vector3(0.2f, 0.2f, 0.2f);
        public static Vector3 FloorSize = new Vector3(1f, 0.1f, 1f);
        /// <summary>
        /// Electric boxes, the entrance guard, the switch and the socket are only 0.02 to 0.05
        /// deep. SetCenterOnWall offsets them by half this depth plus half the wall thickness.
        /// </summary>
        public static Vector3 StrongElectricBoxSize = new Vector3(0.46f, 0.31f, 0.05f);
        public static Vector3 WeakElectricBoxSize = new Vector3(0.52f, 0.52f, 0.05f);
        public static Vector3 EntranceGuardSize = new Vector3(0.22f, 0.18f, 0.02f);
        public static Vector3 SwitchSize = new Vector3(0.086f, 0.086f, 0.02f);
        public static Vector3 SocketSize = new Vector3(0.086f, 0.086f, 0.02f);
        public static Vector3 GasMeterSize = new Vector3(0.18f, 0.18f, 0.20f);
        public static Vector3 RadiatorSize = new Vector3(1.2f, 0.6f, 0.15f);
        public static Vector3 UpperWaterInletSize = new Vector3(0.08f, 0.1f, 0.08f);
        public static Vector3 DownWaterInletSize = new Vector3(0.08f, 0.1f, 0.08f);
        public static Vector3 BarrelHoleSize = new Vector3(0.11f, 0.1f, 0.11f);
        public static Vector3 FloorDrainSize = new Vector3(0.1f, 0.02f, 0.1f);
        public static Vector3 FlueSize = new Vector3(0.6f, 2.8f, 0.6f);
        public static Vector3 BarePipeSize = new Vector3(0.2f, 2.8f, 0.2f);
        public static Vector3 CircularWallMarkSize = new Vector3(0.2f, 0.2f, 0.2f);
        public static Vector3 StraightLadderSize = new Vector3(1.2f, 2.72f, 4.32f);
        public static Vector3 BeamBaseSize = new Vector3(0.3f, 0.4f, 1.0f);
        public static Vector3 BayWindowSize = new Vector3(1f, 1.9f, 0.6f);
        public static Vector3 FloorMarkSize = new Vector3(0.2f, 0.2f, 0.2f);
        public static Vector3 SquareLandMarkSize = new Vector3(0.3f, 0.2f, 0.1f);
        public static Vector3 WallMarkSize = new Vector3(0.2f, 0.1f, 0.1f);
        public static Vector3 InnerWallSize = new Vector3(0.12f, 2.8f, 1.2f);
        public static Vector3 AirConditioningSize = new Vector3(1.2f, 0.8f, 0.55f);
        public static Vector3 RailingSize = new Vector3(1.8f, 1.2f, 0.2f);

        //渲染层级控制
        //2D
        public static float HouseComponentY = 0f;
        /// <summary>
        /// Distinct y values for the 2D layers, running from 0 for components down to -0.15 for
        /// vertical rooms. Two layers given the same value would lie in one plane.
        /// </summary>
        public static float HouseComponentBgY = -0.025f;
        public static float Wall2DY = -0.05f;

        public static float RoomY = -0.1f;
        public static float VerticalRoomY = -0.15f;

        //3D
        public static float Wall3DY = 0.01f;

        public static int FONT_SIZE = 18;

        //导入导出认为我的是标准的正确的
        public static string ViewModel = "MY";
        /// <summary>
        /// UNDEF_FLOAT must stay above UNDEF_Vector3. Static fields initialize in textual order, so
        /// moving it below would build UNDEF_Vector3 from zeros.
        /// </summary>
        public static float UNDEF_FLOAT = -10000;
        public static Vector3 UNDEF_Vector3 = new Vector3(UNDEF_FLOAT, UNDEF_FLOAT, UNDEF_FLOAT);

    }
}
