/*
 * Shared controller for doors and windows set into a wall. It snaps the component to a wall and
 * keeps two margins along that wall in MarginCtrl. It turns length, margin, thickness and height
 * edits into changes on the bound component. Length and margin edits are checked against the
 * aligned span alignV1 to alignV2 and against Component2WallOffset, then move the component's
 * centre and carry the vertex controllers at its old end points to the new ones. Most edits finish
 * in RefreshData or CalculateMargin, which recompute the margins, so margin values read before an
 * edit are stale afterwards.
 */
using System;
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 门窗基类
/// </summary>
public class DoorAndWindowController : BoundComponentController,
   IMargin, IArea, IOffsetLength, IOffsetHMargin, IOffsetWidth, IOffsetHeight, IUpdate3D
{
    public DoorAndWindowController()
    {
        // MarginCtrl must exist before any other call, since the edit paths below read margins[0]
        // and margins[1] without a null check.
        MarginCtrl = new MarginWallController(new Vector2(1, 0));
    }

    /// <summary>
    /// The snap distance is always the component-to-wall offset, and any value assigned to it is
    /// discarded.
    /// </summary>
    public override float AlignLimit
    {
        get { return HouseDrawingModel.Component2WallOffset; }
        set{}
    }

    public override void AlignCheck(Vector3 worldPosition)
    {
        // alignSegments is cleared and rebuilt on every check so that snapping works against the
        // current wall segments.
        alignSegments = null;
        BuildSegments(true);
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, this, 0.5f);

    }

    public override bool IsAvailable()
    {
        // Valid only when the component is aligned to a wall and the helper resolves that
        // alignment to a room wall; otherwise a message says a door or opening is not closed.
        var aviable = false;
        if (!string.IsNullOrEmpty(AlignId))
        {
            aviable = !string.IsNullOrEmpty(ComponentAlignHelper.AlignRoomWall(boundComponent.AlignId));
            if (!aviable)
            {
                UIControl.UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }

        return aviable;
    }

    public override void AlignAvailable()
    {
        if (UserGuide.Instance.IsActive())
        {
            UserGuide.Instance.BoundAlignAvailable(boundComponent);
        }
        else
        {
            // Margins are recomputed before the wall lookup so that any resize below starts from
            // current values.
            CalculateMargin();
            alignSegments = null;
            WallBase chooseWall = HouseHelper.House.FindCurrentLevelWall(AlignId);
            if (chooseWall != null)
            {
                // A component wider than the wall's inner length is shrunk so that
                // Component2WallOffset remains at each end, then recentred on the wall; e.g. width
                // 1.2 on a 1.0 wall with offset 0.05 becomes 0.9.
                var wallInLength = chooseWall.GetInLength();
                if (boundComponent.Wdith > wallInLength)
                {
                    boundComponent.Wdith = wallInLength - HouseDrawingModel.Component2WallOffset*2f;
                    Vector3 wallCenter = (chooseWall.V1.P + chooseWall.V2.P)*0.5f;
                    AlignMove(wallCenter);
                    RefreshData();
                }

                // Only for a component not yet registered in HMgr, and never for a bay window, the
                // thickness Size.z is copied from the wall.
                if (!Singleton<HouseDriver>.Instance.HMgr.Controllers.ContainsKey(Id) && boundComponent.Type != ComponentEnum.BayWindow)
                {
                    boundComponent.Size.z = chooseWall.Tickness;
                    RefreshData();
                }
            }
        }
    }

    public void OffsetLength(float lengthOffset)
    {
        // Growth may not exceed the free space, which is both margins minus one offset at each
        // end, compared after Round2Int; e.g. margins 0.5 and 0.3 with offset 0.05 leave 0.7, so
        // an offset of 0.8 is refused.
        if ((marginCtrl.margins[0].distance + marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset*2f).Round2Int() <
            lengthOffset.Round2Int())
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
            return;
        }

        // The resulting length must stay above 0.1.
        if (lengthOffset + boundComponent.Size.x.Abs() <= 0.1f)
        {
            UIControl.UIPage.ShowPage<DebugShow>("修改后长度过小");
            return;
        }

        // The old end points at floor level are kept so the vertex controllers sitting on them can
        // be found afterwards.
        Vector3 v1 = boundComponent.Center - boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        v1.y = 0f;
        Vector3 v2 = boundComponent.Center + boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        v2.y = 0f;

        // The wall segment is extended by its own length past each end, so end points beyond the
        // wall still project along its line.
        var wallSegment = new Dest.Math.Segment3(alignV1 + (alignV1 - alignV2), alignV2 + (alignV2 - alignV1));

        v1 = wallSegment.Project(v1);
        v2 = wallSegment.Project(v2);

        // Size.x may be negative; the sign is kept while the magnitude changes, e.g. -0.9 grown by
        // 0.2 becomes -1.1.
        float tempScale = boundComponent.Size.x > 0 ? 1 : -1;
        boundComponent.Size.x = (boundComponent.Size.x.Abs() + lengthOffset)*tempScale;

        // When the growth uses all the free space, the length is set to the full span minus both
        // offsets instead.
        if (marginCtrl.margins[0].distance + marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset * 2f <= lengthOffset)
        {
            boundComponent.Size.x = (Vector3.Distance(alignV1, alignV2) - HouseDrawingModel.Component2WallOffset * 2f)*tempScale;
        }
        
        // The centre must be shifted before the new end points are computed from it.
        OffsetToWallMove(lengthOffset);

        var label = this as ILabel;
        if (label != null)
        {
            label.UpdateLabel();
        }

        Vector3 tempV1 = boundComponent.Center - boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        tempV1.y = 0f;
        Vector3 tempV2 = boundComponent.Center + boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        tempV2.y = 0f;

        tempV1 = wallSegment.Project(tempV1);
        tempV2 = wallSegment.Project(tempV2);

        // A vertex controller found at an old end point that moved is set to the new point; ends
        // that did not move are left alone.
        if (!v1.EqualsWithEpsilonLower(tempV1))
        {
            VertexController v1Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(v1);
            if (v1Ctrl != null)
            {
                v1Ctrl.VValue = tempV1;
            }
        }

        if (!v2.EqualsWithEpsilonLower(tempV2))
        {
            VertexController v2Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(v2);
            if (v2Ctrl != null)
            {
                v2Ctrl.VValue = tempV2;
            }
        }

        boundComponentView.Refresh();
        CalculateMargin();
    }

    public override void ExitEdit()
    {
        base.ExitEdit();
    }

    public void OffsetHMargin(float marginOffset)
    {
        // The first margin may not drop below the offset; the message shows that minimum
        // multiplied by 1000 as millimetres.
        if (marginCtrl.margins[0].distance + marginOffset < HouseDrawingModel.Component2WallOffset)
        {
            UIControl.UIPage.ShowPage<DebugShow>("边距至少保留" + (HouseDrawingModel.Component2WallOffset * 1000).ToString("####") + "mm");
            return;
        }
        Vector3 v1;
        Vector3 v2;
        // With walls joined at both ends or not, the same rule applies: margin plus length may not
        // exceed the aligned span.
        Template2<WallBase> tempWall = boundComponent.GetConnectVertex(out v1, out v2);
        if (tempWall.v1 != null && tempWall.v2 != null) //如果两边是连接的墙面
        {
            if (MarginCtrl.margins[0].distance + marginOffset + boundComponent.Size.x.Abs() > Vector3.Distance(alignV1, alignV2))
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return;
            }
        }
        else
        {
            var points = boundComponent.Center.GetPointInWallExtremePoint();
            if (MarginCtrl.margins[0].distance + marginOffset + boundComponent.Size.x.Abs() > Vector3.Distance(alignV1, alignV2))
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return;
            }
        }

        SetOffsetMargin(marginOffset);

        boundComponentView.Refresh();
    }

    private void SetOffsetMargin(float marginOffset)
    {
        // The margin is clamped at zero, so an over-large negative offset only moves the component
        // until that margin reaches zero.
        if (MarginCtrl.margins[0].distance + marginOffset < 0f)
        {
            marginOffset = -MarginCtrl.margins[0].distance;
        }
        // The margin start point and the component move by the same vector, and the distance is
        // then recomputed.
        Vector3 move = -MarginCtrl.margins[0].direction * marginOffset;
        MarginCtrl.margins[0].from += move;
        MarginCtrl.margins[0].CalDistance();

        boundComponentView.TempSetTarget();
        Offset(move);

        MarginCtrl.SetMarginsRender(boundComponentView.prefab);
    }

    public virtual void OffsetWidth(float ticknessOffset)
    {
        // Size.z is the thickness; RefreshData then recomputes margins if the component is
        // aligned.
        boundComponent.Size.z += ticknessOffset;

        RefreshData();
    }

    public virtual void OffsetToWallMove(float lengthOffset)
    {
        Vector3 move = Vector3.zero;

        // The centre shifts by half the length change, so one end stays put and the other takes
        // the whole change; e.g. an offset of 0.2 moves the centre 0.1.
        move = -marginCtrl.margins[1].direction * lengthOffset * 0.5f;
        // If the growth exceeds margin 1's free part, the rounded overshoot, scaled by 0.001, is
        // added back along the direction, which shortens the shift.
        if ((marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset*2f).Round2Int() < lengthOffset.Round2Int())
        {
            var overSize = Mathf.Abs(lengthOffset.Round2Int()) - (marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset*2f).Round2Int();
            move += marginCtrl.margins[1].direction*overSize*0.001f;
        }

        if (move != Vector3.zero)
        {
            // CenterOnWall and Center move together, and the bounds are rebuilt from them
            // afterwards.
            boundComponent.CenterOnWall = boundComponent.CenterOnWall - move;
            boundComponent.Center = boundComponent.Center - move;
        }

        boundComponent.CalculateBounds();
    }

    public void OffsetHeight(float heightOffset)
    {
        boundComponent.Size.y += heightOffset;

        RefreshData();
    }

    public override bool ApplyEdit(int[] value)
    {
        // The 3D view is rebuilt and an undo step is recorded only when the base accepted the
        // values.
        bool success = base.ApplyEdit(value);

        if (success)
        {
            boundComponentView.Update3D(true);
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }

        return success;
    }

    public override void RefreshData()
    {
        base.RefreshData();

        // Margins are recomputed only when the component is aligned to a wall.
        if (!string.IsNullOrEmpty(AlignId))
        {
            CalculateMargin();
        }
    }


    /// <summary>
    /// 当前面移动 单位米*0.001
    /// </summary>
    private Vector3 CalculateMove1(float lengthOffset, out bool lengthLimit)
    {
        // lengthLimit is set, and a zero vector returned, when a joined wall is missing or
        // lengthOffset exceeds the wall length. Otherwise the result is the shift that pulls an
        // end projecting past the wall back inside it.
        lengthLimit = false;
        Vector3 resultMove = Vector3.zero;
        var bcal = boundComponent;
        var point1 = (boundComponent.bounds[0] + boundComponent.bounds[3]) * 0.5f;
        var point2 = (boundComponent.bounds[1] + boundComponent.bounds[2]) * 0.5f;

        var tempwallCtrl = Singleton<HouseDriver>.Instance.HMgr.Controllers[boundComponent.Id] as BoundComponentController;
        var localwallSegment = new Dest.Math.Segment3(tempwallCtrl.alignV1, tempwallCtrl.alignV2);
        point1 = localwallSegment.Project(point1);
        point2 = localwallSegment.Project(point2);


        Vector3 v1 = Config3D.UnInitVector3;
        Vector3 v2 = Config3D.UnInitVector3;
        Dest.Math.Segment2 wallSegment = new Dest.Math.Segment2();
        float wallLength;
        // A component docked across split walls measures against both joined walls and sums their
        // inner lengths; otherwise it uses the extreme points of the wall at its centre.
        if (boundComponent.DockSpiltWall())
        {
            Template2<WallBase> tempWall = (boundComponent.GetConnectVertex(out v1, out v2));
            if (tempWall.v1 == null || tempWall.v2 == null)
            {
                lengthLimit = true;
                return resultMove;
            }
            wallLength = tempWall.v1.GetInLength() + tempWall.v2.GetInLength();

            wallSegment = new Dest.Math.Segment2(v1.ToVector2(), v2.ToVector2());
        }
        else
        {
            var tempPoints = boundComponent.Center.GetPointInWallExtremePoint();
            wallLength = Vector3.Distance(tempPoints.v1, tempPoints.v2);

            v1 = tempPoints.v1;
            v2 = tempPoints.v2;

            wallSegment = new Dest.Math.Segment2(tempPoints.v1.IgnoreYAxis(), tempPoints.v2.IgnoreYAxis());
        }

        if (lengthOffset > wallLength)
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
            lengthLimit = true;
            return resultMove;
        }

        float length = bcal.Size.x.Abs() + lengthOffset;

        // The new end points lie half the new length on either side of the centre projected onto
        // the wall, and are then projected onto the aligned segment.
        Vector2 p = wallSegment.Project(bcal.Center.ToVector2());
        Vector3 p1 = p.ToVector3();

        Vector3 positionPri1 = p1 - bcal.Axis * length * 0.5f;
        Vector3 positionPri2 = p1 + bcal.Axis * length * 0.5f;

        positionPri1 = localwallSegment.Project(positionPri1);
        positionPri2 = localwallSegment.Project(positionPri2);

        Vector3 offset = Vector3.zero;
        // If an end's direction from v1 is not along Axis, that end lies past v1 and the result is
        // a push along +Axis by that distance. The check at v2 runs second and overrides the
        // first, pushing along -Axis.
        float tempDistance = Vector3.Distance(positionPri1, v1);
        if (tempDistance > 0)
        {
            Vector3 dir1 = (positionPri1 - v1).normalized;
            if (!dir1.EqualsWithEpsilonLower(bcal.Axis))
                offset = bcal.Axis * tempDistance;
        }

        tempDistance = Vector3.Distance(positionPri2, v2);
        if (tempDistance > 0)
        {
            Vector3 dir1 = (v2 - positionPri2).normalized;
            if (!dir1.EqualsWithEpsilonLower(bcal.Axis))
                offset = -bcal.Axis * tempDistance;
        }

        resultMove = offset;

        return resultMove;
    }

    public override void Offset(Vector3 move)
    {
        // The end points are taken before moving, at y 0 and on the aligned segment, so the
        // vertices attached there can be moved along with the component.
        Vector3 point1 = boundComponent.Center - boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        point1.y = 0f;
        Vector3 point2 = boundComponent.Center + boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
        point2.y = 0f;
        var wallCtrl = Singleton<HouseDriver>.Instance.HMgr.Controllers[boundComponent.Id] as BoundComponentController;
        var wallSegment = new Dest.Math.Segment3(wallCtrl.alignV1, wallCtrl.alignV2);

        point1 = wallSegment.Project(point1);
        point2 = wallSegment.Project(point2);

        // The vertical part of the move is dropped, so the component only slides in the floor
        // plane.
        move.y = 0f;
        boundComponent.CenterOnWall += move;
        boundComponent.Center += move;

        for (int i = 0; i < boundComponent.bounds.Length; i++)
        {
            boundComponent.bounds[i] += move;
        }

        var label = this as ILabel;
        if (label != null)
        {
            label.UpdateLabel();
        }

        Vector3 v1 = point1 + move;
        Vector3 v2 = point2 + move;


        // Only vertex controllers at end points that actually moved are updated.
        if (!point1.EqualsWithEpsilonLower(v1))
        {
            VertexController point1Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(point1);
            if (point1Ctrl != null)
            {
                point1Ctrl.VValue = v1;
            }
        }

        if (!point2.EqualsWithEpsilonLower(v2))
        {
            VertexController point2Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(point2);
            if (point2Ctrl != null)
            {
                point2Ctrl.VValue = v2;
            }
        }

        RefreshData();
        boundComponentView.Refresh();
    }

    public void MarginLine(bool isShow)
    {
        // Margin lines are drawn in white, and only when the current level has walls.
        if (MarginCtrl != null && HouseHelper.House.GetCurrentWalls().Count > 0)
        {
            MarginCtrl.SetColor(Color.white);
            MarginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin()
    {
        // The order is: margins from the component, then CenterOffset, then the margin lines
        // redrawn on the prefab, which is skipped when the view or prefab is missing.
        MarginCtrl.CalculateMargin(boundComponent);

        boundComponent.CenterOffset();

        if (boundComponentView != null && boundComponentView.prefab)
        {
            MarginCtrl.SetMarginsRender(boundComponentView.prefab);
            boundComponentView.TempSetTarget();
        }
    }

    public float DoorAndWindowArea()
    {
        if (boundComponent == null)
            return 0;
        // The opening area is |length| × height, e.g. 0.9 × 2.1 = 1.89, and 0 with no component.
        return boundComponent.Size.x.Abs()*boundComponent.Size.y;
    }

    public float WallFaceArea()
    {
        if (boundComponent == null)
            return 0;
        // The same area with a negative sign.
        return -boundComponent.Size.x.Abs()*boundComponent.Size.y;
    }

    public override void Draging()
    {
        var margin = this as IMargin;
        if (margin != null)
        {
            // While dragging, margins are recalculated and shown only if the component is aligned;
            // otherwise the lines are hidden.
            if (!string.IsNullOrEmpty(AlignId))
            {
                margin.CalculateMargin();
                margin.MarginLine(true);
            }
            else
            {
                margin.MarginLine(false);
            }
        }
    }

    public void Update3D(bool isShow)
    {
        boundComponentView.Update3D(isShow);
        // The margin lines are redrawn on the prefab after the view updates it.
        MarginCtrl.SetMarginsRender(boundComponentView.prefab);
    }

    #region implement interface

    //测距条
    private MarginController marginCtrl;

    /// <summary>
    /// Set in the constructor; the margin edits above read margins[0] and margins[1] from it.
    /// </summary>
    public MarginController MarginCtrl
    {
        get { return marginCtrl; }
        set { marginCtrl = value; }
    }
    #endregion
}
