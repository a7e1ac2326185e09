/*
 * Keeps a beam attached to a room wall in step with its 3D view and two margin lines. AlignCheck
 * gathers candidate wall segments while dragging. AlignMove snaps the center onto the chosen wall
 * and keeps it away from the wall's ends. AlignAvailable then stretches the beam from that wall to
 * the nearest wall its ray hits, setting both length and maxLength. IsAvailable has to run before
 * AlignAvailable because it stores the roomId that AlignAvailable looks up. Size, floor-height and
 * margin edits change the model, recompute bounds and margins, then refresh the view and the
 * margin rendering.
 */
using System;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
using System.Collections.Generic;
using QuateDor.ZHouse.Helper;
using Dest.Math;

public class BeamBaseController : BoundComponentController, IMargin, IOffsetLength, IOffsetWidth, IOffsetHeight, IOffsetDistance2Floor, IOffsetHMargin, IOffsetVMargin, IUpdate3D {
    /// <summary>
    /// Cached maximum length. Zero means unset, and the MaxLength getter then fills it from Size.z.
    /// </summary>
    private float maxLength;
    /// <summary>
    /// Filled by IsAvailable and used by AlignAvailable to find the room whose walls bound the
    /// beam.
    /// </summary>
    private string roomId;
    //所属离散点的开始点中心对齐
    private MarginController marginCtrl;
    /// <summary>
    /// Set by AlignMove: false when the cross product of the wall direction and the direction to
    /// the beam has a negative y, otherwise true.
    /// </summary>
    private bool isAlignWallRight = true;

    public float MaxLength {
        get {
            if (this.maxLength == 0)
            {
                this.maxLength = this.BoundComponent.Size.z;
            }
            return this.maxLength;
        }
    }

    // Use this for initialization
    public BeamBaseController() {
        // The margin controller is made once per controller and reused. Its margins[0] and
        // margins[1] are the two distances shown in the edit values and moved by Offset.
        marginCtrl = new MarginRoomController(new Vector2(1, 1));
    }

    public BeamBase BeamBase { get { return boundComponent as BeamBase; } }

    public override void InitView() {
        if (boundComponentView == null) {
            boundComponentView = new BeamBaseView(BeamBase);
        }
    }

    public override void RefreshData() {
        // After the base data refresh, the margins are recomputed so they match the updated model.
        base.RefreshData();
        CalculateMargin();
    }

    public override Vector3[] SelectArea {
        get {
            if (boundComponent != null) {
                return boundComponent.SelectArea(1, 0.5f);
            }
            return new Vector3[] { };
        }
        set { }
    }

    public override string[] EditParams {
        get {
            return Config3D.BEAM_BASE_PARAMS;
        }
    }

    public override int[] EditParamsValue {
        get {
            // Values are margin 0, margin 1, length (Size.z), width (Size.x), height (Size.y) and
            // floor distance, each rounded, and they pair by position with EditParams.
            return new int[] { marginCtrl.margins[0].distance.Round2Int(), marginCtrl.margins[1].distance.Round2Int(), boundComponent.Size.z.Round2Int(), boundComponent.Size.x.Round2Int(), boundComponent.Size.y.Round2Int(), BeamBase.Distance2Floor.Round2Int() };
        }
        set { }
    }

    public override bool ApplyEdit(int[] value)
    {
        // An undo command is recorded only when the base edit reports a change.
        bool c = base.ApplyEdit(value);
        if (c)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        return c;
    }

    //移动到墙上 需要显示对齐线
    public override void AlignCheck(Vector3 worldPosition) {
        // The align segments are rebuilt before the room-wall check so that it tests current
        // geometry.
        BuildSegments(false);
        //对齐  
        ComponentAlignHelper.AlignRoomWallCheck(worldPosition, alignSegments, this);
    }

    //移动时候调用
    public override void AlignMove(Vector3 worldPosition) {
        // Snaps the beam center onto the wall named by AlignId, using the cursor position
        // projected onto the wall's guide segment.
        Vector3 alignPostion = Vector3.zero;
        //两个对齐点相等时不需要再次对齐
        if (this.alignV1 == this.alignV2) {
            return;
        }
        Vector3 widthAxis = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x); //与轴向垂直的轴
        //横梁和绑定的墙相关
        //假设 横梁对齐时仅旋转为90度
        WallBase wall = (Singleton<HouseDriver>.Instance.WMgr.Controllers[AlignId] as WallBaseController).Wall;
        Template2<Vector3> guide = wall.GetWallPoint(true);
        Vector3 point1 = guide.v1;
        Vector3 point2 = guide.v2;
        alignPostion = MathHelper.ProjectPointOnLineSegment(guide.v1, guide.v2, worldPosition);
        ///修复在对齐的时候横梁的移动会跳动的问题
        Vector3 tempNormal = (MathHelper.IgnoreYVector3(boundComponent.Center) - MathHelper.IgnoreYVector3(MathHelper.ProjectPointOnLineSegment(guide.v1, guide.v2, boundComponent.Center))).normalized;
        // This probes a point 0.01 before alignV1 along the wall and half a wall thickness toward
        // the beam. If that point lies outside the room, the clamp end becomes alignV1 instead of
        // the guide end.
        if (!ComponentAlignHelper.PointInRoom(this.alignV1 - wall.GetDirection() * 0.01f + tempNormal * wall.Tickness * 0.5f))
        {
            Debug.Log("v1超出房间了" + ComponentAlignHelper.PointInRoom(this.alignV1 - wall.GetDirection() * 0.01f + tempNormal * (boundComponent.Size.z.Abs() + wall.Tickness) * 0.5f));
            point1 = this.alignV1;
        }
        // The same probe just past alignV2 decides whether the clamp end becomes alignV2.
        if (!ComponentAlignHelper.PointInRoom(this.alignV2 + wall.GetDirection() * 0.01f + tempNormal * wall.Tickness * 0.5f))
        {
            Debug.Log("v2超出房间了" + ComponentAlignHelper.PointInRoom(this.alignV2 + wall.GetDirection() * 0.01f + tempNormal * (boundComponent.Size.z.Abs() + wall.Tickness) * 0.5f));
            point2 = this.alignV2;
        }
        // Keeps the center at least half the beam width plus AlignLimit from each end. Example:
        // width 0.4 and AlignLimit 0.05 give 0.25, so a projection 0.1 from point1 moves to point1
        // + Axis * 0.25. The point2 check runs last, so it wins on segments too short for both.
        float distance1 = Vector3.Distance(point1, alignPostion);
        if (distance1 < (boundComponent.Size.x.Abs() * 0.5f + AlignLimit))
        {
            alignPostion = point1 + boundComponent.Axis * (boundComponent.Size.x.Abs() * 0.5f + AlignLimit);
        }
        float distance2 = Vector3.Distance(point2, alignPostion);
        if (distance2 < (boundComponent.Size.x.Abs() * 0.5f + AlignLimit))
        {
            alignPostion = point2 - boundComponent.Axis * (boundComponent.Size.x.Abs() * 0.5f + AlignLimit);
        }

        // A zero vector is treated as having no position, and then nothing is moved.
        if (alignPostion != Vector3.zero) {
            //是不是阳台?? 发现阳台无法对齐
            if (Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(AlignId) && alignSegments != null) {
                List<AlignSegment> tempalignWalls = alignSegments.FindAll(delegate (AlignSegment alignWall) {
                    return alignWall.id == AlignId;
                });
                // When more than one collected segment belongs to the aligned wall, the side is
                // chosen by the sign of the cross product's y.
                if (tempalignWalls.Count > 1) {
                    //检测横梁应该在墙的左侧还是右侧 
                    Vector3 directionToBeam = boundComponent.Center - alignPostion;
                    Vector3 directionOfWall = (this.alignV2 - this.alignV1).normalized;
                    if (Vector3.Cross(directionOfWall, directionToBeam.normalized).y < 0) {
                        // A negative y places the center with SetBoundCenter(..., false) and
                        // returns early, skipping the default placement below.
                        boundComponent.SetBoundCenter(alignPostion, AlignWallThickness, false);
                        boundComponent.CenterOffset();
                        boundComponent.CalculateBounds();
                        isAlignWallRight = false;
                        return;
                    } else {
                        isAlignWallRight = true;
                    }
                }
            }
            // Default placement, used for the positive side or when there is at most one segment
            // for this wall.
            boundComponent.SetBoundCenter(alignPostion, AlignWallThickness, true);
            boundComponent.CenterOffset();
            boundComponent.CalculateBounds();
        }
    }

    //是否可见
    public override bool IsAvailable() {
        bool result = false;
        // Requires an align id and base availability. An empty room id shows a message page and
        // makes the result false.
        if (!String.IsNullOrEmpty(AlignId) && base.IsAvailable()) {
            roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
            result = !String.IsNullOrEmpty(roomId);
            if (!result) {
                UIControl.UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return result;
    }

    public override void AlignAvailable()
    {
        // A pending axis is applied once and then reset to zero so it is not applied again.
        if (vector3Axis != Vector3.zero && vector3Axis != boundComponent.Axis)
        {
            boundComponent.Axis = vector3Axis;
            boundComponent.CalculateBounds();
            vector3Axis = Vector3.zero;
        }
        // The start point is the center projected onto the align segment, pushed half a wall
        // thickness toward the beam and flattened to y = 0.
        WallBase alignWall = HouseHelper.House.FindCurrentLevelWall(this.AlignId);
        Segment3 seg = new Segment3(alignV1, alignV2);
        Vector3 nearestPoint = seg.Project(boundComponent.Center.IgnoreYVector3());
        nearestPoint += (boundComponent.Center.IgnoreYVector3() - nearestPoint.IgnoreYVector3()).normalized * alignWall.Tickness * 0.5f;
        nearestPoint.y = 0;
        // The ray is cut to a 100-unit 2D segment, so walls farther than that are never hit.
        Ray ray = new Ray(nearestPoint, (boundComponent.Center.IgnoreYVector3() - nearestPoint.IgnoreYVector3()).normalized);
        Vector3 targetPos = ray.GetPoint(100);
        Segment2 seg1 = new Segment2(new Vector2(nearestPoint.x, nearestPoint.z), new Vector2(targetPos.x, targetPos.z));

        RoomController room = Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController;
        // The index starts at the last vertex, so the first pass pairs the last and first vertices
        // and the loop walks every closed polygon edge.
        int index = room.Room.Polygon.Count - 1;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < room.Room.Polygon.Count; i++)
        {
            WallBase roomSegment = HouseHelper.FindWall(room.Room.Polygon[index], room.Room.Polygon[i]);
            index = i;
            if (roomSegment == null) continue;
            Segment2 seg2 = new Segment2(new Vector2(roomSegment.V1.P.x, roomSegment.V1.P.z), new Vector2(roomSegment.V2.P.x, roomSegment.V2.P.z));
            Vector2 ppt = new Vector2(nearestPoint.x, nearestPoint.z);
            // Walls within 0.05 of the start point are skipped, so the wall the beam starts from
            // cannot count as a hit.
            if (seg2.DistanceTo(ppt) < 0.05f)
                continue;
            Segment2Segment2Intr result;
            if (Intersection.FindSegment2Segment2(ref seg1, ref seg2, out result))
            {
                // Only single-point hits count, and overlapping collinear segments are ignored.
                if (result.IntersectionType == IntersectionTypes.Point)
                {
                    Vector3 temp = new Vector3(result.Point0.x, 0, result.Point0.y);
                    // Half the hit wall's thickness is subtracted so the beam ends at the wall
                    // face. Example: a hit 3.0 away on a 0.24-thick wall gives 2.88.
                    float distance = Vector3.Distance(temp, nearestPoint) - roomSegment.Tickness * 0.5f;
                    // Only a nearer hit replaces the current result, so after the loop the beam
                    // reaches the closest wall.
                    if (distance >= nearestDistance) continue;
                    nearestDistance = distance;
                    temp = (temp - nearestPoint).normalized * distance + nearestPoint;
                    maxLength = boundComponent.Size.z = distance;

                    // The center is the midpoint of the start point and the shortened end point.
                    boundComponent.Center = (temp + nearestPoint) * 0.5f;
                    boundComponent.CenterOffset();
                    boundComponent.CalculateBounds();
                    boundComponentView.Refresh();
                    marginCtrl.CalculateMargin(boundComponent);
                    marginCtrl.SetMarginsRender(boundComponentView.prefab);
                }
            }
        }
        // Clearing the segments means the next AlignCheck must build them again.
        alignSegments = null;
    }

    /// <summary>
    /// Moves the beam by hOffset against margins[0]'s direction and by vOffset against margins[1]'s
    /// direction. Each margin's start moves by the combined vector, while its end moves only along
    /// the other margin's direction.
    /// </summary>
    public float Offset(float hOffset, float vOffset) {
        Vector3 direction1 = -marginCtrl.margins[0].direction * hOffset;
        Vector3 direction2 = -marginCtrl.margins[1].direction * vOffset;
        Vector3 direction1End = direction1 + direction2;
        marginCtrl.margins[1].from += direction1End;
        marginCtrl.margins[1].to += direction1;
        marginCtrl.margins[1].CalDistance();

        marginCtrl.margins[0].from += direction1End;
        marginCtrl.margins[0].to += direction2;
        marginCtrl.margins[0].CalDistance();
        

        boundComponentView.TempSetTarget();
        Offset(direction1End);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);

        // Only a positive vOffset is checked. If any bound corner leaves the room, the method
        // returns the vertical move's length without refreshing the view, so the caller can
        // shorten the beam.
        if (vOffset > 0)
        {
            string roomId;
            // The room is found again from the component here; the stored roomId field is not
            // used.
            if (HouseHelper.IsRoomComponent(boundComponent, out roomId))
            {
                RoomController room = Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController;
                for (int i = 0; i < boundComponent.bounds.Length; i++)
                {
                    if (!room.PointInRoom(boundComponent.bounds[i]))
                    {
                        float res = direction2.magnitude;
                        return res;
                    }
                }
            }
        }
        boundComponentView.Refresh();
        return 0;
    }

    /// <summary>
    /// Size.x is width, Size.y height and Size.z length. Bounds, view and margins are updated in
    /// that order after the size change.
    /// </summary>
    public void SetScaleOffset(Vector3 scaleOffset) {
        boundComponent.Size += scaleOffset;
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
        CalculateMargin();
    }

    public void OffsetDistance2Floor(float offset) {
        BeamBase.Distance2Floor += offset;
        BeamBase.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public void OffsetLength(float offset) {
        this.SetScaleOffset(new Vector3(0, 0, offset));
    }

    public void OffsetWidth(float offset) {
        this.SetScaleOffset(new Vector3(offset, 0, 0));
    }

    public void OffsetHeight(float offset) {
        this.SetScaleOffset(new Vector3(0, offset, 0));
    }

    public void OffsetHMargin(float offset) {
        // With vOffset 0, Offset skips the room check, so res here is 0 and the length is never
        // reduced.
        float res = this.Offset(offset, 0);
        if (res != 0) {
            this.SetScaleOffset(new Vector3(0, 0, -res));
        }
    }

    public void OffsetVMargin(float offset) {
        // Example: a 0.1 vertical move that pushes a corner out of the room returns 0.1, and the
        // length is then reduced by 0.1.
        float res = this.Offset(0, offset);
        if (res != 0) {
            this.SetScaleOffset(new Vector3(0, 0, -res));
        }
    }

    public void MarginLine(bool isShow) {
        if (marginCtrl != null) {
            // Margin lines are drawn semi-transparent black, with alpha 87 of 255.
            marginCtrl.SetColor(new Color32(0, 0, 0, 87));
            marginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin() {
        // Margins are computed only for a beam aligned to a wall. The prefab check avoids
        // rendering before the view exists.
        if (!String.IsNullOrEmpty(AlignId)) {
            marginCtrl.CalculateMargin(boundComponent);
            boundComponent.CenterOffset();

            if (boundComponentView != null && boundComponentView.prefab) {
                marginCtrl.SetMarginsRender(boundComponentView.prefab);
                boundComponentView.TempSetTarget();
            }
        }
    }

    public void Update3D(bool isShow)
    {
        // The view is updated first and the margin rendering is then reapplied to the view's
        // prefab.
        boundComponentView.Update3D(isShow);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }
}
