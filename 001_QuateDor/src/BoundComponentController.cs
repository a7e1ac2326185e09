/*
 * Drives one rectangular component on the plan by holding its model and its view, and turns
 * pointer drags into moves that either slide along a docked wall or go free. Selecting subscribes
 * the drag handlers to MYInput, and deselecting or releasing unsubscribes them. A drag runs
 * BeginDrag2D once, Draging2D on each pointer move, then EndDrag2D, which keeps the result or
 * restores the snapshot taken at the start. Docking stores the usable ends of the wall in alignV1
 * and alignV2, and AlignMove and CalculateMove clamp the centre between them. When DockSpiltWall()
 * holds, the wall is merged back at drag start and split again at the drop.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 矩形构件（门窗、柱、梁、标记、家具等）控制器基类：选中、编辑、停靠墙体、拖动
/// </summary>
public abstract class BoundComponentController : IController, ISelect, IEdit, IAlign, IDrag2D, IMove, IDraw2D
{
    protected BoundComponent boundComponent;
    protected BoundComponentView boundComponentView;
    /// <summary>
    /// Wall segments for docking checks. BuildSegments fills this only when it is empty, and
    /// AlignAvailable drops it so the next drag builds it again.
    /// </summary>
    protected List<AlignSegment> alignSegments;

    /// <summary>
    /// 停靠墙体中线上可用的两端（除去相接墙体的厚度）
    /// </summary>
    public Vector3 alignV1, alignV2;

    /// <summary>
    /// 停靠时算出的轴向
    /// </summary>
    protected Vector3 vector3Axis;

    /// <summary>
    /// 构件分割墙体时新建的两个墙点
    /// </summary>
    public Template2<Vertex> spiltWallVertex;

    /// <summary>
    /// Edit values captured by EnterEdit, which ApplyEdit compares against.
    /// </summary>
    private int[] oldValue;
    /// <summary>
    /// Clone of the component taken at drag start. It is null outside a drag, which makes Draging2D
    /// and EndDrag2D return at once.
    /// </summary>
    private BoundComponent oldBound;
    /// <summary>
    /// World point under the pointer at drag start, from which the drag offset is measured.
    /// </summary>
    private Vector3 downWorldPosition;

    public float AlignWallThickness { get; set; }
    public BoundComponent BoundComponent { get { return boundComponent; } }

    #region IController
    public string Id
    {
        get { return boundComponent == null ? string.Empty : boundComponent.Id; }
        set { if (boundComponent != null) boundComponent.Id = value; }
    }

    public HouseComponent Model
    {
        get { return boundComponent; }
        set
        {
            // A value that is not a BoundComponent is ignored, and the current model stays.
            BoundComponent b = value as BoundComponent;
            if (b == null) return;
            // A different model gets a new view: the old view is released here and InitView then
            // creates a fresh one. Assigning the same model keeps the view it already has.
            if (boundComponentView != null && b != boundComponent)
            {
                boundComponentView.Release();
                boundComponentView = null;
            }
            boundComponent = b;
            boundComponent.CalculateBounds();
            InitView();
            boundComponentView.Update3D(false);
            Draw2D();
        }
    }

    /// <summary>
    /// Creates a plain view only when none exists, so an override that builds its own view before
    /// calling this keeps that view.
    /// </summary>
    public virtual void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new BoundComponentView(boundComponent);
        }
    }

    public virtual void RefreshData()
    {
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
    }

    public virtual void Release()
    {
        // Safe to call when not selected, because removing a handler that was never added does
        // nothing.
        RemoveDragInput();
        if (boundComponentView != null)
        {
            boundComponentView.Release();
        }
    }
    #endregion

    public void Draw2D()
    {
        boundComponentView.Draw2D();
    }

    public void OnDrawGizmos()
    {
        var b = boundComponent.bounds;
        // Draws each edge in turn, and the modulo joins the last corner back to the first to close
        // the outline.
        for (int i = 0; i < b.Length; i++)
        {
            Gizmos.DrawLine(b[i], b[(i + 1) % b.Length]);
        }
    }

    public bool PointInComponent(Vector3 point)
    {
        // Moves the point onto the ground plane before the polygon test, so its height does not
        // matter.
        point.y = 0;
        return MathHelper.PointInPolygon(point, boundComponent.bounds);
    }

    public void Scale(Vector3 size)
    {
        boundComponent.Size = size;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
    }

    #region 选中
    public bool IsSelected { get; set; }

    public virtual Vector3[] SelectArea
    {
        get { return boundComponent != null ? boundComponent.bounds : new Vector3[0]; }
        set { }
    }

    /// <summary>
    /// 进入编辑时相机环绕的距离与高度
    /// </summary>
    public virtual float[] SelectParamsValue
    {
        get { return new[] { 14.14f, 7f }; }
        set { }
    }

    public virtual void Select()
    {
        SelectFurniture();
        SelectShow(true);
    }

    /// <summary>
    /// 选中而不显示边距：接管拖动输入，并让编辑相机对准构件
    /// </summary>
    public void SelectFurniture()
    {
        // Subscribes only on the first selection, so calling Select again does not add the
        // handlers twice.
        if (!IsSelected)
        {
            MYInput input = MYInput.Instance;
            input.beginDrag += BeginDrag2D;
            input.drag += Draging2D;
            input.endDrag += EndDrag2D;
        }
        IsSelected = true;
        ShowBound(true);
        Singleton<CameraMovementDriver>.Instance.Prepare(boundComponentView.prefab, SelectParamsValue);
    }

    public virtual void DeSelect()
    {
        IsSelected = false;
        RemoveDragInput();
        SelectShow(false);
    }

    private void RemoveDragInput()
    {
        MYInput input = MYInput.Instance;
        input.beginDrag -= BeginDrag2D;
        input.drag -= Draging2D;
        input.endDrag -= EndDrag2D;
    }

    public void SelectShow(bool show)
    {
        ShowBound(show);
        ShowMargin(show);
    }

    public virtual void ShowBound(bool show)
    {
        Singleton<SelectLineHelper>.Instance.SelectShowBound(SelectShowBound(), show);
    }

    protected virtual BoundComponent SelectShowBound()
    {
        return boundComponent;
    }

    public void ShowMargin(bool show)
    {
        IMargin margin = this as IMargin;
        if (margin == null) return;
        // Margins are recomputed only for a docked component. Otherwise MarginLine is toggled
        // without recomputing them.
        if (show && !string.IsNullOrEmpty(AlignId))
        {
            margin.CalculateMargin();
        }
        margin.MarginLine(show);
    }
    #endregion

    #region 编辑
    public bool IsEditing { get; set; }

    public virtual string[] EditParams
    {
        get { return null; }
    }

    public virtual int[] EditParamsValue
    {
        get { return null; }
        set { }
    }

    public virtual void EnterEdit()
    {
        IsEditing = true;
        // Snapshot of the edit values, so ApplyEdit can report whether anything changed.
        oldValue = EditParamsValue;
        NumkeyUI.Instance.Display(this, 0, true);
        boundComponentView.Update3D(true);
        SelectShow(false);
        Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Edit, null);
    }

    /// <summary>
    /// 数值已由各偏移接口改好，此处只回答与进入编辑时相比是否有变化
    /// </summary>
    public virtual bool ApplyEdit(int[] value)
    {
        // Compares only the indices both arrays share. For example, old {100,200} and new
        // {100,250} return true at index 1, while a longer new array whose shared part matches
        // returns false.
        if (oldValue == null || value == null) return false;
        for (int i = 0; i < oldValue.Length && i < value.Length; i++)
        {
            if (oldValue[i] != value[i]) return true;
        }
        return false;
    }

    public virtual void ExitEdit()
    {
        if (!IsEditing) return;
        IsEditing = false;
        NumkeyUI.Instance.Close();
        boundComponentView.Destroy3D();
        // Returns to the previous mode only while still in Edit mode, so a mode switched elsewhere
        // during editing is kept.
        if (Global3D.mode == ViewMode.Edit)
        {
            Singleton<HouseDriver>.Instance.SwitchToMode(Global3D.preMode);
        }
    }
    #endregion

    #region 停靠
    public string AlignId
    {
        get { return boundComponent.AlignId; }
        set { boundComponent.AlignId = value; }
    }

    public virtual float AlignLimit { get; set; }

    /// <summary>
    /// 不与其它构件重叠即可放下
    /// </summary>
    public virtual bool IsAvailable()
    {
        return !boundComponent.OverlapCheck();
    }

    public void BuildSegments(bool isneedrestart = false)
    {
        if (isneedrestart || alignSegments == null)
        {
            alignSegments = ComponentAlignHelper.BuildAlignSegments(0);
        }
    }

    public virtual void AlignCheck(Vector3 worldPosition)
    {
        BuildSegments();
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this);
    }

    public virtual void Align(string alignId)
    {
        WallBase wall = HouseHelper.House.FindCurrentLevelWall(alignId);
        if (wall == null) return;
        AlignId = alignId;
        AlignWallThickness = wall.Tickness;
        Template2<Vector3> inPoint = wall.GetInPoint();
        alignV1 = inPoint.v1;
        alignV2 = inPoint.v2;
        Vector3 axis = wall.GetDirection();
        // First points the wall direction the same way as the current axis, then flips it if the
        // component centre lies on the negative side of the wall line.
        if (Vector3.Dot(axis, boundComponent.Axis) < 0) axis = -axis;
        Vector3 center = boundComponent.Center;
        center.y = 0;
        // The y of this cross product tells which side of the wall line the centre lies on. The
        // small tolerance counts centres on the line as the positive side.
        float side = Vector3.Cross(axis, center - MathHelper.ProjectPointOnLineSegment(alignV1, alignV2, center)).y;
        if (side < -0.001f) axis = -axis;
        vector3Axis = axis;
        boundComponent.Axis = axis;
        boundComponent.CalculateBounds();
    }

    /// <summary>
    /// 沿停靠墙移动，构件落在指针一侧且不超出墙的两端
    /// </summary>
    public virtual void AlignMove(Vector3 worldPosition)
    {
        // Equal ends mean there is no wall span to slide along, as after DeAlign.
        if (alignV1 == alignV2) return;
        worldPosition.y = 0;
        Vector3 dir = (alignV2 - alignV1).normalized;
        Vector3 p = MathHelper.ProjectPointOnLineSegment(alignV1, alignV2, worldPosition);
        // Flips the facing when the pointer crosses to the other side of the wall.
        if (Vector3.Cross(boundComponent.Axis, worldPosition - p).y < -0.001f)
        {
            boundComponent.Axis = -boundComponent.Axis;
        }
        // Keeps the centre half the width plus AlignLimit away from each end. For example, on a
        // wall running from 0 to 5 with width 1.2 and limit 0.1, the centre stays within 0.7 to
        // 4.3.
        float half = boundComponent.Size.x.Abs() * 0.5f + AlignLimit;
        if (Vector3.Distance(alignV1, p) < half) p = alignV1 + dir * half;
        if (Vector3.Distance(alignV2, p) < half) p = alignV2 - dir * half;
        boundComponent.SetBoundCenter(p, AlignWallThickness, true);
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
    }

    public virtual void AlignAvailable()
    {
        alignSegments = null;
    }

    public void DeAlign()
    {
        AlignId = string.Empty;
        alignV1 = alignV2 = Vector3.zero;
    }

    public virtual void Move(Vector3 worldPosition)
    {
        // Keeps the component's own height, so only x and z follow the pointer.
        worldPosition.y = boundComponent.Center.y;
        boundComponent.Center = worldPosition;
        boundComponent.CenterOnWall = Vector3.zero;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
    }

    public virtual void Offset(Vector3 move)
    {
        boundComponent.RestPosition(move);
        boundComponentView.Refresh();
    }

    /// <summary>
    /// 读档后按停靠墙算出墙的可用两端；分割墙的门窗取两侧墙的远端
    /// </summary>
    public void CalcuateAlign()
    {
        WallBase wall = HouseHelper.House.FindCurrentLevelWall(AlignId);
        if (wall == null) return;
        AlignWallThickness = wall.Tickness;
        Template2<Vector3> inPoint = wall.GetInPoint();
        alignV1 = inPoint.v1;
        alignV2 = inPoint.v2;
        Vector3 v1, v2;
        Template2<WallBase> walls = HouseHelper.GetConnectVertex(boundComponent, out v1, out v2);
        // For a component that splits its wall, the docked wall is only one piece of it. The far
        // ends of the two neighbouring pieces found by GetConnectVertex then replace the ends.
        if (boundComponent.DockSpiltWall() && walls.v1 != null && walls.v2 != null)
        {
            alignV1 = v1;
            alignV2 = v2;
        }
        RefreshData();
    }

    /// <summary>
    /// 长度加 lengthOffset 后为留在停靠墙内中心需移动的量；放不下时 lengthLimit 为真
    /// </summary>
    protected Vector3 CalculateMove(float lengthOffset, out bool lengthLimit)
    {
        lengthLimit = false;
        if (alignV1 == alignV2) return Vector3.zero;
        float wallLength = Vector3.Distance(alignV1, alignV2);
        float half = (boundComponent.Size.x.Abs() + lengthOffset) * 0.5f;
        // Refuses with a message when the new length would not fit in the wall span, and returns
        // no move.
        if (half * 2f > wallLength)
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
            lengthLimit = true;
            return Vector3.zero;
        }
        Vector3 dir = (alignV2 - alignV1).normalized;
        // t is the distance of the centre along the wall from alignV1. Clamping t to the range
        // half to wallLength minus half and subtracting t gives the shift. For example, with wall
        // length 4 and width 1 plus offset 1, half is 1, so a centre at t 3.5 moves by -0.5 along
        // the wall.
        float t = Vector3.Dot(boundComponent.Center - alignV1, dir);
        return dir * (Mathf.Clamp(t, half, wallLength - half) - t);
    }
    #endregion

    #region 拖动
    public virtual bool CanDrag()
    {
        return !IsEditing;
    }

    public virtual void BeginDrag2D()
    {
        if (!CanDrag()) return;
        if (boundComponent.DockSpiltWall())
        {
            // Merges the split wall back first, so the drag slides along one whole wall.
            CombineWall();
        }
        // Snapshot that serves both as the drag origin and as the state a rejected drop restores.
        oldBound = (BoundComponent)boundComponent.Clone();
        downWorldPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        SelectShow(false);
    }

    public virtual void Draging2D()
    {
        if (!CanDrag() || oldBound == null) return;
        // The start centre plus the pointer's world displacement, so the point that was grabbed
        // keeps its offset from the centre.
        Vector3 p = oldBound.Center + Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition) - downWorldPosition;
        p.y = 0;
        AlignCheck(p);
        // Slides along the wall only when AlignCheck left a docking wall that has a usable span.
        // Otherwise the move is free.
        if (!string.IsNullOrEmpty(AlignId) && alignV1 != alignV2)
        {
            AlignMove(p);
        }
        else
        {
            Move(p);
        }
        Draging();
        ShowBound(true);
    }

    public virtual void Draging()
    {
    }

    /// <summary>
    /// 放下：可用则记录一步户型撤销，否则回到拖动前；门窗随后重新分割墙
    /// </summary>
    public virtual void EndDrag2D()
    {
        if (!CanDrag() || oldBound == null) return;
        // Measured before any restore, so it reflects where the drag ended.
        bool moved = !boundComponent.Center.EqualsWithEpsilonLower(oldBound.Center) || boundComponent.Axis != oldBound.Axis;
        bool available = IsAvailable();
        if (available)
        {
            AlignAvailable();
        }
        else
        {
            // Rejected drop: restores the saved dock, facing, size and centre, then docks again to
            // recompute the wall ends.
            boundComponent.AlignId = oldBound.AlignId;
            boundComponent.Axis = oldBound.Axis;
            boundComponent.Size = oldBound.Size;
            boundComponent.Center = oldBound.Center;
            boundComponent.CenterOnWall = Vector3.zero;
            if (!string.IsNullOrEmpty(AlignId)) Align(AlignId);
        }
        if (boundComponent.DockSpiltWall())
        {
            // Splits the wall again at the final position, whether the drop was kept or restored.
            SpiltWall();
        }
        oldBound = null;
        RefreshData();
        SelectShow(IsSelected);
        // Records an undo step only for a kept, real move of a component whose type is below
        // ComponentType.Map.
        if (available && moved && boundComponent.Type < ComponentType.Map)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
    }

    /// <summary>
    /// 把构件两侧被它分开的墙合回一面，并停靠到合成的墙
    /// </summary>
    private void CombineWall()
    {
        Vector3 v1, v2;
        Template2<WallBase> walls = HouseHelper.GetConnectVertex(boundComponent, out v1, out v2);
        if (walls.v1 == null || walls.v2 == null) return;
        // Midpoints of the two short sides (corners 0 and 3, and corners 1 and 2), projected onto
        // the docked wall. TestDeleteV is tried at these points after the merge.
        var points = new Template2<Vector3>((boundComponent.bounds[0] + boundComponent.bounds[3]) * 0.5f, (boundComponent.bounds[1] + boundComponent.bounds[2]) * 0.5f);
        ComponentAlignHelper.ProjectToAlignWall(points, AlignId);
        WallBase wall = Singleton<HouseDriver>.Instance.WMgr.CombineWall(walls.v1.V1.P, walls.v1.V2.P, walls.v2.V1.P, walls.v2.V2.P);
        HouseHelper.TestDeleteV(points.v1);
        HouseHelper.TestDeleteV(points.v2);
        if (wall != null)
        {
            Align(wall.Id);
        }
    }

    private void SpiltWall()
    {
        WallBase wall = HouseHelper.House.FindCurrentLevelWall(AlignId);
        if (wall == null) return;
        // Bounds are refreshed first, because the split points are taken from the midpoints of the
        // corners.
        boundComponent.CalculateBounds();
        Vector3 p1 = (boundComponent.bounds[0] + boundComponent.bounds[3]) * 0.5f;
        Vector3 p2 = (boundComponent.bounds[1] + boundComponent.bounds[2]) * 0.5f;
        Singleton<HouseDriver>.Instance.WMgr.SpilteWall(wall.V1.P, wall.V2.P, p1, p2, this);
        Singleton<DrawModeSize>.Instance.Refresh();
    }
    #endregion
}
