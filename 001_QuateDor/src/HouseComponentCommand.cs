/*
 * Groups the component commands with a static geometry helper that snaps components to walls and
 * rooms in the plan view. Every command reaches controllers through one manager, stored in a
 * static field of HouseComponentCommand and filled once from the HouseDriver singleton.
 * HouseComponentCommandRoute maps a component's Type to the create or delete command class that
 * handles it. Modify commands get their data through a setter (PassModifyValue, PassSacle) before
 * Execute or Undo runs. ComponentAlignHelper builds offset wall segments and measures the cursor
 * or a component against them, then calls Align, DeAlign or Move on the IAlign being dragged; it
 * also provides room-polygon tests and nearest-segment searches over the same 2D segment lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Data;
using DG.Tweening;
using QuateDor.ZHouse.Helper;
using Dest.Math;

/// <summary>
/// 构件命令类
/// </summary>
public class HouseComponentCommand : Command
{
    /// <summary>
    /// Shared by every command subclass and read from the HouseDriver singleton in the static
    /// constructor, so HouseDriver and its HMgr must exist before any command type is first used.
    /// The field keeps the reference it was given, so it does not follow a later reassignment of
    /// HMgr.
    /// </summary>
    protected static HouseComponentManager manager;
    static HouseComponentCommand()
    {
        manager = Singleton<HouseDriver>.Instance.HMgr;
    }

    public HouseComponentCommand(HouseComponent component)
        : base(component)
    {

    }

    /// <summary>
    /// Empty here; subclasses override Execute and Undo with the actual work, so a plain
    /// HouseComponentCommand does nothing when run.
    /// </summary>
    public override void Execute()
    {
    }
    public override void Undo()
    {
    }
}


/// <summary>
/// 构件命令选择路由
/// </summary>
public class HouseComponentCommandRoute : Singleton<HouseComponentCommandRoute>
{
    public HouseComponentCommandRoute()
        : base()
    {
    }

    /// <summary>
    /// 构件命令路由
    /// </summary>
    /// <param name="component"></param>
    public HouseComponentCreateCommand GetCreateCommand(HouseComponent component)
    {
        // Door types are built through DoorCommandFactory. The curved wall and the window-like
        // group (including BayWindow and Railing) get their own create commands. Any other type
        // falls back to the generic HouseComponentCreateCommand, so a new enum value is handled
        // generically until a case is added here.
        HouseComponentCreateCommand command = null;
        // The as casts give null when a component's runtime class does not match its Type, so Type
        // and class must agree for the door and curved-wall cases.
        switch (component.Type)
        {
            //Door
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
                command = DoorCommandFactory.NewDoorCommand(component as DoorBase);
                break;
            case ComponentEnum.CurveWall:
                command = new CurveWallCreateCommand(component as CurveWall);
                break;
            case ComponentEnum.FloorWindow:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.RotatingWindow:
            case ComponentEnum.WindowShades:
            case ComponentEnum.WindowBase:
            case ComponentEnum.BayWindow:
            case ComponentEnum.Railing:
                command = new DockSpiltWallCreateCommand(component);
                break;
            default:
                command = new HouseComponentCreateCommand(component);
                break;
        }

        return command;
    }

    /// <summary>
    /// 删除路由
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    public HouseComponentDeleteCommand GetDeleteCommand(HouseComponent component)
    {
        // Uses the same grouping of types as GetCreateCommand, so a component's delete command
        // comes from the same family as its create command; keep both switches in step when adding
        // a type.
        HouseComponentDeleteCommand command = null;
        switch (component.Type)
        {
            //Door
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
                command = new DoorBaseDeleteCommand(component as DoorBase);
                break;
            case ComponentEnum.CurveWall:
                command = new CurveWallDeleteCommand(component as CurveWall);
                break;
            case ComponentEnum.FloorWindow:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.RotatingWindow:
            case ComponentEnum.WindowShades:
            case ComponentEnum.WindowBase:
            case ComponentEnum.BayWindow:
            case ComponentEnum.Railing:
                command = new DockSpiltWallDeleteCommand(component);
                break;
            default:
                command = new HouseComponentDeleteCommand(component);
                break;
        }

        return command;
    }
}

/// <summary>
/// 修改构件命令类
/// </summary>
public class HouseComponentModifyCommand : HouseComponentCommand
{
    /// <summary>
    /// Integer parameters stored by PassModifyValue; neither LabelModifyCommand nor
    /// PavingModifyCommand reads them, so their meaning is left to each subclass.
    /// </summary>
    protected int[] value;

    public HouseComponentModifyCommand(HouseComponent component)
        : base(component)
    {
    }

    /// <summary>
    /// Keeps the array reference rather than a copy, so later writes by the caller to the same
    /// array are seen by the command.
    /// </summary>
    public virtual void PassModifyValue(int[] value)
    {
        this.value = value;
    }
}

/// <summary>
/// 标签修改命令类
/// </summary>
public class LabelModifyCommand : HouseComponentModifyCommand
{
    public LabelModifyCommand(Label label)
        : base(label)
    {
    }

    public override void Execute()
    {
        // The command's own component carries the new values, while the controller's Model is the
        // label actually shown; the three fields are copied from the first to the second.
        LabelController ctrl = (manager.Controllers[component.Id]) as LabelController;

        Label tmpLabel = ctrl.Model as Label;
        Label labelRef = component as Label;

        tmpLabel.iconPosition = labelRef.iconPosition;
        tmpLabel.labelPosition = labelRef.labelPosition;
        tmpLabel.content = labelRef.content;

        // Called after all three copies, so the view is refreshed once with the icon position,
        // label position and content already in place.
        ctrl.RefreshData();
    }

    public override void Undo()
    {
    }

    public void PassValue(Label label)
    {

    }
}

/// <summary>
/// 铺贴修改命令类
/// </summary>
public class PavingModifyCommand : HouseComponentModifyCommand
{
    /// <summary>
    /// Size restored by Undo; set through PassSacle beforehand, otherwise it stays Vector3.zero.
    /// </summary>
    private Vector3 pavingSize;
    private PavingController ctrl;

    public PavingModifyCommand(BoundComponent component)
        : base(component)
    {
        // The controller is looked up once at construction, so a paving controller must already be
        // registered under the component id when the command is built.
        ctrl = (manager.Controllers[component.Id] as PavingController);
    }

    public override void Execute()
    {
    }

    public override void Undo()
    {
        // Undo writes the stored size back to the bound component, refreshes the controller so its
        // geometry matches, and then clears the current selection.
        ctrl.BoundComponent.Size = this.pavingSize;
        ctrl.RefreshData();
        SelectHelper.ForceDeSelect();
    }

    public void PassSacle(Vector3 scale)
    {
        pavingSize = scale;
    }
}

/// <summary>
/// Pairs a segment with the id of the wall or room it came from, so a nearest-segment search can
/// report which owner won; several segments may share one id.
/// </summary>
public struct AlignSegment
{
    public string id;

    public Segment3 seg;

    public AlignSegment(string id, Segment3 seg)
    {
        this.id = id;
        this.seg = seg;
    }
}
/// <summary>
/// 构件对齐
/// </summary>
public class ComponentAlignHelper
{
    public ComponentAlignHelper()
    {

    }
    /// <summary>
    /// 构件与墙体屋顶轮廓线对齐
    /// </summary>
    /// <param name="align"></param>
    /// <param name="alignDis"></param>
    public static void AlignComponent(IBoundAlign align, float alignDis = 0.5f)
    {
        float retSeg = float.MaxValue;
        Vector3 other = Vector3.zero, other2 = Vector3.zero;

        // The cast needs align to be a BoundComponentController; its BoundComponent id is used
        // below to skip the component's own entry.
        BoundComponent bound = (align as BoundComponentController).BoundComponent;

        // float.MaxValue in retSeg means no edge in range yet; each inner wall is tested on two
        // edges, bounds[3] to bounds[0] and bounds[1] to bounds[2].
        foreach (HouseComponent com in HouseHelper.House.GetCurrentComponents())
        {
            InnerWall wall = com as InnerWall;
            if (wall == null || wall.Id == bound.Id)
            {
                continue;
            }
            Segment3 seg = new Segment3(wall.bounds[3], wall.bounds[0]);
            // The cursor is turned into a world point through the 2D camera with
            // Global3D.AlignOffset added, then flattened to y = 0 so the distance is measured on
            // the floor plane.
            var p = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
            p.y = 0;
            float length = Distance.Point3Segment3(ref p, ref seg);
            // An edge wins only if it is strictly within alignDis and closer than the best so far.
            // Example: with alignDis 0.5, edges at 0.3 and 0.2 give the 0.2 edge; an edge at 0.6
            // is never taken, even when it is the only one.
            if (length < alignDis && length < retSeg)
            {
                retSeg = length;
                other = wall.bounds[3];
                other2 = wall.bounds[0];
            }

            seg = new Segment3(wall.bounds[1], wall.bounds[2]);
            p = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
            p.y = 0;
            length = Distance.Point3Segment3(ref p, ref seg);
            if (length < alignDis && length < retSeg)
            {
                retSeg = length;
                other = wall.bounds[1];
                other2 = wall.bounds[2];
            }
        }
        // BoundAlign is called only while not already aligned, so an aligned component does not
        // switch to a closer edge until a pass with no edge in range has called DeBoundAlign.
        if (retSeg != float.MaxValue)
        {
            if (!align.IsBoundAlign)
            {
                align.BoundAlign(other, other2);
            }
        }
        else
        {
            align.DeBoundAlign();
        }
    }

    /// <summary>
    /// 构件与墙体屋顶轮廓线对齐
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="segments"></param>
    /// <param name="align"></param>
    /// <param name="alignDis"></param>
    public static void AlignWallCheck(Vector3 worldPosition, List<AlignSegment> segments, IAlign align, float alignDis = 0.5f)
    {
        if (align == null || segments == null)
        {
            return;
        }
        float retSeg = float.MaxValue;
        string otherId = string.Empty;
        
        for (int i = 0; i < segments.Count; i++)
        {
            // worldPosition is a copy of the caller's value, so zeroing y here affects only this
            // method's distance checks.
            worldPosition.y = 0f;
            float length;
            AlignSegment seg = segments[i];
            length = seg.seg.DistanceTo(worldPosition);

            // With a non-zero alignDis a segment counts when strictly closer than alignDis. With
            // alignDis 0 the test changes to EqualsWithEpsilonLower against 0, since a distance
            // can never be strictly less than 0.
            if (alignDis != 0)
            {
                if (length < alignDis && length < retSeg)
                {
                    retSeg = length;
                    otherId = segments[i].id;
                }
            }
            else
            {
                if (length.EqualsWithEpsilonLower(alignDis) && length < retSeg)
                {
                    retSeg = length;
                    otherId = segments[i].id;                   
                }
            }
        }
       
        if (retSeg != float.MaxValue)
        {
            // Align runs only when the nearest id differs from the current AlignId, so hovering
            // the same wall does not re-align. The two sides of a common wall share one id, so
            // moving between them does not trigger Align again.
            if (string.IsNullOrEmpty(align.AlignId) || align.AlignId != otherId)
            {
                align.Align(otherId);
            }
        }
        else
        {
            // When nothing is in range and the object was aligned, it is released and moved back
            // under the cursor, using the same camera conversion as AlignComponent.
            if (!string.IsNullOrEmpty(align.AlignId))
            {
                align.DeAlign();
                align.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
        }
    }

    /// <summary>
    /// Returns a fixed length for each listed component type; any type not listed gets 0.
    /// </summary>
    private static float GetCompoentLength(ComponentEnum type)
    {
        float length = 0f;
        switch (type)
        {
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
                length = 1f;
                break;
            case ComponentEnum.FloorWindow:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.RotatingWindow:
            case ComponentEnum.WindowShades:
            case ComponentEnum.WindowBase:
                length = 1.6f;
                break;
            case ComponentEnum.CurveWall:
                length =0.98f;
                break;
            case ComponentEnum.BayWindow:
                length = 1.1f;
                break;
            case ComponentEnum.AirConditioning:
                length = 1.3f;
                break;
            case ComponentEnum.Railing:
                length = 0.5f;
                break;
            default:
                break;
        }
        return length;
    }

    /// <summary>
    /// 只用于防集合一开始没检测到其他构件，只能轨迹移动释放时候验证一次引用
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="segments"></param>
    /// <param name="icontroller"></param>
    /// <param name="align"></param>
    /// <param name="alignDis"></param>
    public static void AlignWallCheck(Vector3 worldPosition, List<AlignSegment> segments, IController icontroller, IAlign align, float alignDis = 0.5f)
    {
        // Runs the same nearest-segment search as the overload above but has no alignDis 0 branch,
        // so here alignDis 0 never matches.
        if (align == null || segments == null)
        {
            return;
        }
        float retSeg = float.MaxValue;
        string otherId = string.Empty;
        for (int i = 0; i < segments.Count; i++)
        {
            worldPosition.y = 0f;
            float length;
            AlignSegment seg = segments[i];
            length = seg.seg.DistanceTo(worldPosition);
            if (length < alignDis && length < retSeg)
            {
                retSeg = length;
                otherId = segments[i].id;
            }
        }
        if (retSeg != float.MaxValue)
        {
            if (string.IsNullOrEmpty(align.AlignId) || align.AlignId != otherId)
            {
                // Before aligning, the id must name a wall on the current level; if it does not,
                // the existing alignment is left as it is rather than cleared.
                WallBase wall = HouseHelper.House.FindCurrentLevelWall(otherId);
                if (wall != null)
                {
                    align.Align(otherId);
                } 
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(align.AlignId))
            {
                align.DeAlign();
                align.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
        }
    }
    public static void AlignRoomWallCheck(Vector3 worldPosition, List<AlignSegment> segments, IAlign align)
    {
        if (align == null || segments == null)
        {
            return;
        }
        // Unlike the wall checks, no distance limit applies: while the point is in any room, the
        // nearest segment in the whole list is chosen, however far away it is.
        float retSeg = float.MaxValue;
        string otherId = string.Empty;
        // Only whether the returned room id is empty matters; the id itself does not filter the
        // segments.
        string alignRoom = HouseHelper.PointInRoom(worldPosition);
        if (!string.IsNullOrEmpty(alignRoom))
        {
            for (int i = 0; i < segments.Count; i++)
            {
                worldPosition.y = 0f;
                float length;
                AlignSegment seg = segments[i];
                length = seg.seg.DistanceTo(worldPosition);
                if (length < retSeg)
                {
                    retSeg = length;
                    otherId = segments[i].id;
                }
            }

            // retSeg stays float.MaxValue here only when the list is empty, and then nothing
            // changes.
            if (retSeg != float.MaxValue)
            {
                if (string.IsNullOrEmpty(align.AlignId) || align.AlignId != otherId)
                {
                    align.Align(otherId);
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(align.AlignId))
            {
                align.DeAlign();
                align.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
        }
    }

    /// <summary>
    /// 构建对齐线段墙
    /// </summary>
    /// <param name="offset2Wall">偏移</param>
    /// <returns></returns>
    public static List<AlignSegment> BuildAlignSegments(float offset2Wall)
    {
        // For each wall on the current level, its middle line is shifted sideways by offset2Wall
        // along the horizontal normal (-z, 0, x) of its direction. Example: direction (1,0,0)
        // gives normal (0,0,1), so with offset 0.1 a middle line from (0,0,0) to (2,0,0) becomes
        // (0,0,0.1) to (2,0,0.1).
        List<AlignSegment> segments = new List<AlignSegment>();
        IEnumerable<WallBase> enumerable = HouseHelper.House.GetCurrentWalls();
        foreach (WallBase wall in enumerable)
        {
            Vector3 wallDir = wall.GetDirection();
            Vector3 offsetWallDir = new Vector3(-wallDir.z, 0, wallDir.x);
            Template2<Vector3> points = wall.GetMiddlePoint();
            Vector3 start = points.v1 + offsetWallDir * offset2Wall;
            Vector3 end = points.v2 + offsetWallDir * offset2Wall;
            segments.Add(new AlignSegment(wall.Id, new Segment3(start, end)));
            //判断公墙  有偏移值则要添加相反方向

            if (!Extension.EqualsWithEpsilonLower(offset2Wall, 0f) && HouseHelper.CommonWall(wall))
            {
                Vector3 start1 = points.v1 - offsetWallDir * offset2Wall;
                Vector3 end1 = points.v2 - offsetWallDir * offset2Wall;
                segments.Add(new AlignSegment(wall.Id, new Segment3(end1, start1)));
            }
        }
        return segments;
    }
    /// <summary>
    /// 墙的引用
    /// </summary>
    /// <returns></returns>
    public static bool AlignWall(string alignId)
    {
        // True only when the wall manager has a controller registered under this id; otherwise the
        // mismatch is logged and false is returned.
        if (Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(alignId))
        {
            return true;
        }
        else
        {
            Debug.Log("align error!");
            return false;
        }
    }

    public static string AlignRoomWall(string alignId)
    {
        string roomId = string.Empty;
        // The return value of IsRoomWall is ignored; only the out roomId decides, and when it is
        // empty or null that value is returned after logging.
        HouseHelper.IsRoomWall(alignId,out roomId);
        if (!string.IsNullOrEmpty(roomId))
        {
            return roomId;
        }
        else
        {
            Debug.Log("align error!");
            return roomId;
        }
    }
    /// <summary>
    /// 房间的引用
    /// </summary>
    /// <returns></returns>
    public static string AlignInRoom(BoundComponent bCom)
    {
        // Returns whatever room id ComponentCenterInRoom reports; an empty or null id is logged
        // and still passed back, so callers must test for it.
        string roomId = HouseHelper.ComponentCenterInRoom(bCom);
        if (!string.IsNullOrEmpty(roomId))
        {
            return roomId;
        }
        else
        {
            Debug.Log("align error!");
            return roomId;
        }
    }
    /// <summary>
    /// 是否在偏移房间内部
    /// </summary>
    /// <param name="bCom"></param>
    /// <returns></returns>
    public static bool AlignInOffsetRoomPoly(BoundComponent bCom)
    {
        // Returns true as soon as one room contains the component; entries that are not
        // RoomController are skipped.
        RoomManager manager = Singleton<HouseDriver>.Instance.RMgr;
        foreach (var item in manager.Controllers)
        {
            RoomController ctrl = item.Value as RoomController;
            if (ctrl == null)
            {
                continue;
            }
            // Each room polygon is offset by minus half the component's depth (|Size.z| * 0.5) and
            // tested against the component centre with y dropped. Example: a depth of 0.6 offsets
            // by -0.3.
            if ((ctrl.Room.OffsetPolygon(-bCom.Size.z.Abs()*0.5f).ToArray()).PointInPolygon(MathHelper.IgnoreYVector3(bCom.Center), false))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 判断点是否在房间内部
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool PointInRoom(Vector3 point)
    {
        // Returns on the first room whose InPolygon contains the point. Rooms are visited in the
        // manager's enumeration order, so where rooms overlap, the out overload below reports
        // whichever comes first.
        RoomManager manager = Singleton<HouseDriver>.Instance.RMgr;
        foreach (var item in manager.Controllers)
        {
            RoomController ctrl = item.Value as RoomController;
            if (ctrl == null)
            {
                continue;
            }
            if (ctrl.Room.InPolygon.PointInPolygon(point, true))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 判断点是否在房间内部
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool PointInRoom(Vector3 point, out RoomController rCtrl)
    {
        // rCtrl is set to null first, so it is null whenever the method returns false.
        rCtrl = null;
        RoomManager manager = Singleton<HouseDriver>.Instance.RMgr;
        foreach (var item in manager.Controllers)
        {
            RoomController ctrl = item.Value as RoomController;
            if (ctrl == null)
            {
                continue;
            }
            if (ctrl.Room.InPolygon.PointInPolygon(point, true))
            {
                rCtrl = ctrl;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 房间的引用
    /// </summary>
    /// <returns></returns>
    public static string FurnitureInRoom(BoundComponent bCom)
    {
        // Same pattern as AlignInRoom, using FurnitureBoundInRoom to find the room.
        string roomId = HouseHelper.FurnitureBoundInRoom(bCom);
        if (!string.IsNullOrEmpty(roomId))
        {
            return roomId;
        }
        else
        {
            Debug.Log("align error!");
            return roomId;
        }
    }

    /// <summary>
    /// 获取包围盒在房间的内部的点
    /// </summary>
    /// <param name="bound"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    public static Vector3 GetBoundToPolygonMaxPoint(BoundComponent bound, RoomController room)
    {
        // Collects the bound corners lying outside the room and builds a line from the component
        // centre toward the room centre, cut against the room's inner polygon. It returns the
        // outside corner farthest from that line. Vector3.zero comes back when no such line exists
        // or no corner is outside.
        Vector3 maxPoint = Vector3.zero;
        float maxDis = 0;
        List<Vector3> outPoints = new List<Vector3>();

        for (int i = 0; i < bound.bounds.Length; i++)
        {
            if (room != null && !room.PointInInRoom(bound.bounds[i], false))
            {
                outPoints.Add(bound.bounds[i]);
            }
        }
        Segment2 maxLine;
        bool ret = MathHelper.GetLine2PolygonIntersectionPoint(bound.Center, room.Center, room.Room.InPolygon, out maxLine);
        if (!ret)
        {
            return maxPoint;
        }
        for (int i = 0; i < outPoints.Count; i++)
        {
            // bVec and cVec are two points on maxLine, half of Direction either side of its
            // centre, lifted to 3D by placing the 2D y into z with y = 0.
            Vector3 bVec = new Vector3((maxLine.Center - maxLine.Direction * 0.5f).x, 0, (maxLine.Center - maxLine.Direction * 0.5f).y);
            Vector3 cVec = new Vector3((maxLine.Center + maxLine.Direction * 0.5f).x, 0, (maxLine.Center + maxLine.Direction * 0.5f).y);
            float tempDis = MathHelper.DistanceOfPointToVector(bVec, cVec, outPoints[i]);
            // maxDis starts at 0 and the test is strict, so a corner lying exactly on the line is
            // never chosen.
            if (maxDis < tempDis)
            {
                maxDis = tempDis;
                maxPoint = outPoints[i];
            }
        }
        return maxPoint;
    }

    public static float GetPointToInPolygonMinDis(Vector3 maxPoint,Vector3[] polygon)
    {
        // The polygon is turned into closed edge segments, the edge nearest the point in the XZ
        // plane is picked, and the 2D distance to that edge is returned.
        Vector2 vec = MathHelper.IgnoreYAxis(maxPoint);
        Segment2 seg = GetPoint2PolygonNearSegment(maxPoint,GetSegments2Polygon(polygon));
        return Distance.Point2Segment2(ref vec, ref seg);
    }

    public static AlignSegment GetMinDisAlignSegmentInPolygon(BoundComponentController ctrl)
    {
        Vector3[] offsetPolygon = new Vector3[0];
        var segments = new List<AlignSegment>();
        string roomId = string.Empty;
        // Only the out roomId of IsRoomComponent is used; an empty id skips to the default
        // AlignSegment, whose id is null and whose segment is default.
        HouseHelper.IsRoomComponent(ctrl.BoundComponent, out roomId);
        if (!string.IsNullOrEmpty(roomId))
        {
            RoomController roomCtrl = (Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController);
            // The room's inner polygon is offset by half the component depth, so the edges
            // returned below lie where the component centre would sit against the room outline.
            offsetPolygon = GetOffsetPolygon(ctrl.BoundComponent, roomCtrl.Room.InPolygon);
            for (int i = 0; i < offsetPolygon.Length; i++)
            {
                Vector3 start = offsetPolygon[i];
                // The modulo joins the last point back to the first, closing the offset outline;
                // every segment is tagged with the room id.
                Vector3 end = offsetPolygon[(i + 1) % offsetPolygon.Length];
                segments.Add(new AlignSegment(roomCtrl.Id, new Segment3(start, end)));
            }
            return GetPoint2PolygonNearSegment(ctrl.BoundComponent.Center, segments);
        }
        else
        {
            return new AlignSegment();
        }
    }

    public static Vector3[] GetOffsetPolygon(BoundComponent component, Vector3[] polygon)
    {
        List<Vector3> closePoints = polygon.ToList();
        // Only polygons with more than three points are offset; three or fewer give null.
        if (closePoints.Count > 3)
        {
            float[] vector = new float[closePoints.Count];
            // Entries 0 to Count-2 get -Size.z * 0.5 and the last entry keeps its default of 0.
            // Example: Size.z 0.24 fills those entries with -0.12.
            for (int i = 0; i < closePoints.Count - 1; i++)
            {
                //偏移量一半
                vector[i] = -component.Size.z * 0.5f;
            }
            PolygonFeature pFea = new PolygonFeature(closePoints.ToVector2());

            PolygonFeature pFeaRet = pFea.OffsetPolygon(vector, false);
            return pFeaRet.points.ToVector3(0f);
        }
        return null;
    }

    /// <summary>
    /// 将包围盒投射在墙的middle上
    /// </summary>
    /// <param name="projectPoints"></param>
    /// <param name="alignId"></param>
    public static void ProjectToAlignWall(Template2<Vector3> projectPoints, string alignId)
    {
        if (projectPoints != null)
        {
            // Both points are replaced by GetProjectToLine onto the wall's V1.P–V2.P line, and the
            // result is written back into projectPoints so the caller sees it. An empty alignId
            // leaves the points unchanged.
            Vector3 p1 = projectPoints.v1;
            Vector3 p2 = projectPoints.v2;
            if (!string.IsNullOrEmpty(alignId))
            {
                WallBase wall = HouseHelper.House.FindCurrentLevelWall(alignId);
                p1 = p1.GetProjectToLine(wall.V1.P, wall.V2.P);
                p2 = p2.GetProjectToLine(wall.V1.P, wall.V2.P);
                projectPoints.v1 = p1;
                projectPoints.v2 = p2;
            }
        }
    }
    /// <summary>
    /// 将包围盒投射在墙的middle上
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="alignId"></param>
    public static void ProjectToAlignWall(ref Vector3 v1, ref Vector3 v2, string alignId)
    {
        // Same projection as the overload above, written back through the ref parameters.
        if (!string.IsNullOrEmpty(alignId))
        {
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(alignId);
            v1 = v1.GetProjectToLine(wall.V1.P, wall.V2.P);
            v2 = v2.GetProjectToLine(wall.V1.P, wall.V2.P);
        }

    }
    /// <summary>
    /// 获取房间轮廓的最近线段
    /// </summary>
    /// <param name="point"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static AlignSegment GetPoint2PolygonNearSegment(Vector3 point, List<AlignSegment> segments)
    {
        // Linear scan for the smallest point-to-segment distance in 3D; the strict comparison
        // means ties keep the earlier segment.
        float minDis = float.MaxValue;
        int minIndex = 0;
        for (int i = 0; i < segments.Count; i++)
        {
            Segment3 seg = segments[i].seg;
            float tempDis = Distance.Point3Segment3(ref point, ref seg);
            if (minDis > tempDis)
            {
                minDis = tempDis;
                minIndex = i;
            }
        }
        return segments[minIndex];
    }

    public static Segment2 GetPoint2PolygonNearSegment(Vector3 point, List<Segment2> segments)
    {
        float minDis = float.MaxValue;
        int minIndex = 0;
        // This overload drops y before measuring, so height differences between the point and the
        // segments are ignored.
        Vector2 pVec2 = MathHelper.IgnoreYAxis(point);
        for (int i = 0; i < segments.Count; i++)
        {
            Segment2 seg = segments[i];
            float tempDis = Distance.Point2Segment2(ref pVec2, ref seg);
            if (minDis > tempDis)
            {
                minDis = tempDis;
                minIndex = i;
            }
        }
        return segments[minIndex];
    }

    /// <summary>
    /// 判断包围盒与房间轮廓相交
    /// </summary>
    /// <param name="bound"></param>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static bool IsBoundInstersectionPolygon(BoundComponent bound, Vector3[] polygon)
    {
        // Tests every edge of the bound outline against every edge of the polygon, n times m
        // pairs, and returns on the first pair FindSegment2Segment2 reports. If no edges cross,
        // the result is false, even when the bound lies entirely inside the polygon.
        List<Segment2> lines1 = GetSegments2Polygon(bound.bounds);
        List<Segment2> lines2 = GetSegments2Polygon(polygon);
        for (int i = 0; i < lines1.Count; i++)
        {
            for (int j = 0; j < lines2.Count; j++)
            {
                Segment2 s2 = lines1[i];
                Segment2 s1 = lines2[j];
                Segment2Segment2Intr ret;
                if (Intersection.FindSegment2Segment2(ref s2, ref s1, out ret))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 2D算法  Vecotr3  to Vector2 对线段组
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static List<Segment2> GetSegments2Polygon(Vector3[] polygon)
    {
        // An empty array gives null rather than an empty list; a single point gives one
        // zero-length segment from the point to itself.
        if (polygon.Length < 1)
        {
            return null;
        }
        List<Segment2> segment2Polygon = new List<Segment2>();
        //计算轮廓点间距
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector3 aV = polygon[i];
            // The index (i + 1) % Length closes the outline: for four corners the last segment
            // joins index 3 back to index 0.
            Vector3 bV = polygon[(i + 1) % polygon.Length];
            segment2Polygon.Add(new Segment2(MathHelper.IgnoreYAxis(aV), MathHelper.IgnoreYAxis(bV)));
        }
        return segment2Polygon;
    }

}
