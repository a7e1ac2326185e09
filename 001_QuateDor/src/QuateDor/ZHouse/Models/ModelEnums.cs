/*
 * Enumerations for the house model: drawing actions, component kinds, draw point and line types,
 * wall locking, wall mesh kinds and vertex kinds. It also holds the ICreate2D contract, which
 * builds a 2D GameObject.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public enum AutoDrawActionType
    {
        None = 0,
        LinkPoint = 1,
        CombinePoint = 2,
    }

    /// <summary>
    /// Values are not contiguous. They jump from 13 to 20, from 62 to 106, then to 148–150, 152 and
    /// 199, and then 200–204, so range tests against these thresholds rely on the explicit numbers.
    /// default(ComponentEnum) is 0, which is BoundComponent, not None.
    /// </summary>
    public enum ComponentEnum
    {
        None = -1,
        BoundComponent = 0,
        Doorhole = 1,
        DoorBase = 2,
        WindowBase = 3,
        CurveWall = 4,
        PillarBase = 5,
        BeamBase = 6,
        BayWindow = 7,
        FloorMark = 8,
        WallMark = 9,
        Label = 10,
        InnerWall = 11,
        Railing = 12,
        AirConditioning = 13,
        Vertex = 20,
        WallBase = 21,
        Room = 22,
        Level = 23,
        DrawPoint = 24,
        WallBaseBearing = 25,
        DoubleOpenDoor = 26,
        SlidingDoor = 27,
        MotherGateDoor = 28,
        PassDoor = 29,
        RollingShutterDoor = 30,
        FloorWindow = 31,
        SlidingWindow = 32,
        ArcWindow = 33,
        RotatingWindow = 34,
        WindowShades = 35,
        Cylinder = 36,
        Flue = 37,
        BarePipe = 38,
        LStaircase = 39,
        UStaircase = 40,
        StraightLadder = 41,
        RotatingStaircase = 42,
        GroundHole = 43,
        Floor = 44,
        StrongElectricBox = 45,
        WeakElectricBox = 46,
        AirConditioner = 47,
        AirConditioningHole = 48,
        LampPosition = 49,
        EntranceGuard = 50,
        Switch = 51,
        Socket = 52,
        GasMeter = 53,
        UpperWaterInlet = 54,
        DownWaterInlet = 55,
        BarrelHole = 56,
        FloorDrain = 57,
        Radiator = 58,
        SquareLandMark = 59,
        CircularWallMark = 60,
        FictitiousWallBase = 61,
        Revetment = 62,
        //大于99为模板表中的家具类组件
        PlatformBed = 106,
        Custom_cabinet = 148,
        PavingT1 = 149,
        PavingT2 = 150,
        FURNITURE_SUSPENDED_CEILING = 152,
        SectionBoundary = 199,
        //大于SectionBoundary为靠墙组件
        theWallLight = 200,
        theWallLightV2 = 201,
        theWallLightV3 = 202,
        theWallLightV4 = 203,
        theWallLightV5 = 204,
    }

    public enum DrawActionType
    {
        None = 0,
        MouseDraw = 1,
        InputDataDraw = 2,
    }

    public enum DrawPointType
    {
        CommonPoint = 0,
        CreateRoomPoint = 1,
        CrossWallPoint = 2,
    }

    public enum DrawType
    {
        None = 0,
        Line = 1,
        CorssLine = 2,
    }

    public interface ICreate2D
    {
        GameObject Create2D();
        void Update2D(bool active);
        void Destroy3D();
    }

    /// <summary>
    /// Besides CloseAll and OpenAll there are two one-way states, which name V1 and V2 in opposite
    /// orders.
    /// </summary>
    public enum LockWallState
    {
        CloseAll = 0,
        OpenAll = 1,
        OpenV2toV1Only = 2,
        OpenV1toV2Only = 3,
    }

    public enum MeshType
    {
        None = 0,
        CommonWall = 1,
        WallBaseBearWall = 2,
        HandPaintedWall = 3,
    }

    /// <summary>
    /// No member has the value 0, so default(VertexEnum) is neither None (-1) nor any other named
    /// member.
    /// </summary>
    public enum VertexEnum
    {
        None = -1,
        WallPoint = 1,
        ComponentPoint = 2,
        DrawPoint = 3,
    }
}
