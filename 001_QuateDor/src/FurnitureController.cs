/*
 * Controls one piece of furniture in the layout editor. It links the furniture's bound data
 * (boundComponent) to a FurnitureView and to the house-wide managers reached through
 * Singleton<HouseDriver>. 2D and 3D drags move the bound through Move, which checks which room the
 * furniture is in, snaps it to nearby walls and redraws the margins and the 2D view. The editing
 * flow, the 2D drag and the 3D drag each snapshot the starting bound first. When the center ends
 * up more than 0.05 away, they push a FurnitureMoveCommand onto LayoutUndoRedo; mirroring and
 * rotation push their own commands. The room is cached in roomCtrl and refreshed whenever
 * IsAvailableFurniture succeeds.
 */
using System;
using System.Linq;
using QuateDor.ZHouse;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Common;

/// <summary>
/// 家具的控制器
/// </summary>
public class FurnitureController : PillarBaseController, IDrawIcon, IDrag3D, ISelect3D, IFurniture, IUpdate3D
{
    protected FurnitureView FurnitureView
    {
        get { return boundComponentView as FurnitureView; }
    }

    /// <summary>
    /// Finds the room lazily: the first RoomController whose area contains the bound's center is
    /// cached in roomCtrl. If no room contains it, the field stays null and the search runs again
    /// on the next read.
    /// </summary>
    public RoomController RoomCtrl
    {
        get
        {
            if (roomCtrl == null)
            {
                RoomManager mgr = Singleton<HouseDriver>.Instance.RMgr;

                foreach (var controller in mgr.Controllers)
                {
                    var ctrl = controller.Value as RoomController;
                    if (ctrl != null && ctrl.PointInRoom(this.boundComponent.Center))
                    {
                        roomCtrl = ctrl;
                        break;
                    }
                }
            }
            return roomCtrl;
        }
        set { roomCtrl = value; }
    }

    public Transform Prefab()
    {
        return this.FurnitureView.prefab.transform;
    }

    public override void InitView()
    {
        if (boundComponentView == null)
            boundComponentView = new FurnitureView(boundComponent as Furniture);
    }

    /// <summary>
    /// Runs after each 3D drag step so that every OverFurnitureController in the house re-casts its
    /// height against the scene as it is after this move.
    /// </summary>
    private void UpdateOverHit()
    {
        HouseComponentManager hMgr = Singleton<HouseDriver>.Instance.HMgr;
        foreach (var controller in hMgr.Controllers)
        {
            var hit = controller.Value as OverFurnitureController;
            if (hit != null)
            {
                hit.UpdateHitPointY();
            }
        }
    }

    public void ShowOutBox(bool active)
    {
        this.FurnitureView.ShowOutBox(active);
    }

    public override void Update3D(bool active)
    {
        boundComponentView.Update3D(active);
        this.FurnitureView.Refresh();
    }

    private bool canDrag3D = false;

    /// <summary>
    /// Set to true by Select3D and reset to false by the 2D Select.
    /// </summary>
    public bool is3DCamera = false;

    private RoomController roomCtrl;

    /// <summary>
    /// The start center is shared by the edit, 2D and 3D flows. It is compared with endDragPosition
    /// to decide whether a move command is worth recording.
    /// </summary>
    private Vector3 beginDragPosition;
    private Vector3 endDragPosition;
    /// <summary>
    /// Snapshot taken in EnterEdit or BeginDrag2D and handed to FurnitureMoveCommand as the
    /// position to return to.
    /// </summary>
    private BoundComponent oldBound;
    private BoundComponent availableBound;
    /// <summary>
    /// World point under the mouse at the start of a 2D drag; Draging2D moves the center by the
    /// mouse's offset from this point.
    /// </summary>
    private Vector3 downWorldPosition;

    /// <summary>
    /// 是否处于可用位置
    /// </summary>
    public bool IsAvailableFurniture()
    {
        bool ret = false;
        // Succeeds when FurnitureInRoom returns a non-empty id. That id becomes AlignId and is
        // also the key into the room manager's controllers, so a success refreshes the cached
        // roomCtrl as well. A null or empty id leaves both unchanged.
        string align = ComponentAlignHelper.FurnitureInRoom(boundComponent);
        if (!string.IsNullOrEmpty(align))
        {
            this.AlignId = align;
            roomCtrl = (Singleton<HouseDriver>.Instance.RMgr.Controllers[align] as RoomController);
            ret = true;
        }
        return ret;
    }

    public override bool IsAvailable()
    {
        bool ret = false;
        // Unlike IsAvailableFurniture, this uses AlignInRoom and updates only AlignId, not
        // roomCtrl.
        string align = ComponentAlignHelper.AlignInRoom(boundComponent);
        if (!string.IsNullOrEmpty(align))
        {
            this.AlignId = align;
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Does nothing for furniture; snapping is done in Furnituremargin while moving.
    /// </summary>
    public override void AlignCheck(Vector3 worldPosition)
    {
    }

    public override void AlignAvailable()
    {
        SelectShow(false);
    }


    public virtual void ShowIcon(bool isShow)
    {
        this.FurnitureView.ShowIcon(isShow);
    }

    /// <summary>
    /// Parameter values captured in EnterEdit; ApplyEdit compares against them.
    /// </summary>
    int[] oldValue;

    /// <summary>
    /// Captures center, bound and parameter values before anything can change, so ExitEdit and
    /// ApplyEdit have a baseline. The keypad opens with the in-room result, and that check also
    /// refreshes AlignId and roomCtrl.
    /// </summary>
    public override void EnterEdit()
    {
        IsEditing = true;


        beginDragPosition = boundComponent.Center;
        oldBound = (BoundComponent)this.boundComponent.Clone();
        oldValue = this.EditParamsValue;

        NumkeyUI.Instance.Display(this, 0, IsAvailableFurniture());

        boundComponentView.Update3D(true);

        SelectShow(false);

        Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Edit, null);

        ShowOutBox(true);
        boundComponentView.prefab.SetActive(true);

        EventDispatcher.Trigger("LAYOUT_HIDEEDITORUI", this);
    }

    /// <summary>
    /// Only reports whether any entered value differs from the EnterEdit snapshot. The loop stops
    /// at the first difference, so the counter is 0 or 1. Example: oldValue {30, 40, 200, 80, 60}
    /// and value {30, 45, 200, 80, 60} give true. EnterEdit must run first so that oldValue is set.
    /// </summary>
    public override bool ApplyEdit(int[] value)
    {

        ShowOutBox(false);
        int new_current = 0;
        for (int i = 0; i < oldValue.Length; i++)
        {
            if (oldValue[i] != value[i])
            {
                new_current++;
                break;
            }
        }
        return new_current != 0;
    }

    public override void ExitEdit()
    {
        if (IsEditing)
        {
            //设置修改命令 构建具体行为对象 便于之后的的撤销恢复功能


            endDragPosition = boundComponent.Center;
            NumkeyUI.Instance.Close();

            this.FurnitureView.Destroy3D();
            IsEditing = false;

            // Returns to the view mode stored in Global3D.preMode.
            Singleton<HouseDriver>.Instance.SwitchToMode(Global3D.preMode);

            // Uses the same 0.05 threshold as the drag handlers, so a smaller shift adds no undo
            // step.
            if (Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.05f && oldBound != null)
            {
                FurnitureMoveCommand command = new FurnitureMoveCommand(boundComponent);
                command.PassPositionValue(oldBound);
                Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
            }

        }
        // Runs whether or not editing was active, so the out box is always hidden on exit.
        ShowOutBox(false);
    }

    /// <summary>
    /// 获取显示在面板上的属性个数 以及对应的属性名称
    /// </summary>
    public override string[] EditParams
    {
        get
        {
            // The template is looked up by the numeric component type written as a string; Is_Top
            // selects the parameter list that includes the floor distance.
            HouseComponentBackupVo houseComponentBackupVo = Init.TemplateConfig.GetSampleByComponent_ID(((int)this.BoundComponent.Type).ToString());
            if (houseComponentBackupVo.Is_Top)
                return Config3D.FURNITURE_BASE_PARAMS_TOP;
            else
                return Config3D.FURNITURE_BASE_PARAMS;
        }
    }
    /// <summary>
    /// 获取家具针对参数面板项的值
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            // Distances to margins 0 and 1 become the first two values; a missing margin is
            // reported as -1.
            int left = marginCtrl.margins[0] != null ? Extension.Round2Int(marginCtrl.margins[0].distance) : -1;
            int right = marginCtrl.margins[1] != null ? Extension.Round2Int(marginCtrl.margins[1].distance) : -1;

            // Sizes go through Abs because mirroring stores negative size components. The order is
            // Size.y, Size.x, Size.z, then Distance2Floor for top-type furniture only.
            HouseComponentBackupVo houseComponentBackupVo = Init.TemplateConfig.GetSampleByComponent_ID(((int)this.BoundComponent.Type).ToString());
            //俯视(Top)构建与墙面距离离楼面距离的属性项都特殊处理
            if (houseComponentBackupVo.Is_Top)
                return new int[] { left, right, Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.y)), Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.x)), Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.z)), Extension.Round2Int(((Furniture)this.boundComponent).Distance2Floor)};
            else
                return new int[] { left, right, Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.y)), Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.x)), Extension.Round2Int(Extension.Abs(this.BoundComponent.Size.z)) };
            
         }
        set
        {
            // An array whose length differs from EditParams is logged and ignored. Otherwise it
            // goes to ApplyEdit, which only compares it with the snapshot.
            if (value.Length != this.EditParams.Length)
            {
                Debug.Log("参数不匹配");
                return;
            }
            ApplyEdit(value);
        }
    }
    /// <summary>
    /// Width maps to the z axis and length to the x axis.
    /// </summary>
    public override void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }
    public override void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    /// <summary>
    /// 俯视(Top)的类型的可以设置距离楼面的距离
    /// </summary>
    public void OffsetDistance2Floor(float Offset)
    {
        ((Furniture)this.boundComponent).Distance2Floor += Offset;
        ((Furniture)this.boundComponent).CenterOffset();
        // The view is refreshed before the margins are re-rendered against the moved prefab.
        this.boundComponentView.Refresh();

        marginCtrl.SetMarginsRender(this.boundComponentView.prefab);
        this.boundComponentView.TempSetTarget();
    }


	public override void SetScaleOffset(Vector3 scaleOffset)
	{
	    // The offset takes the sign of each current size component, so a positive offset grows the
	    // magnitude even on a mirrored axis. Example: Size.x = -2 and offset.x = 0.1 give
	    // scaleOffset.x = -0.1, so Size.x becomes -2.1.
	    var xValue = boundComponent.Size.x > 0 ? 1 : -1;
        var yValue = boundComponent.Size.y > 0 ? 1 : -1;
        var zValue = boundComponent.Size.z > 0 ? 1 : -1;
	    scaleOffset = new Vector3(scaleOffset.x*xValue, scaleOffset.y*yValue, scaleOffset.z*zValue);
	    // With both margins present, the center moves by half the growth against the margin
	    // directions, so the edge on the side each direction points to stays in place. Example: a
	    // z growth of 0.2 moves the center 0.1 against margins[0].direction while that half-size
	    // grows by 0.1.
	    if (marginCtrl.margins[0] != null && marginCtrl.margins[1] != null)
	    {
	        Vector3 offset = -(marginCtrl.margins[0].direction*Extension.Abs(scaleOffset.z) +
	                           marginCtrl.margins[1].direction*Extension.Abs(scaleOffset.x));
	        boundComponent.Center += offset*0.5f;
	    }


        boundComponent.Size += scaleOffset;
		boundComponent.CenterOffset();
		// Bounds are recomputed before CalculateMargin and Refresh read the new size.
		boundComponent.CalculateBounds();

		CalculateMargin();

		boundComponentView.Refresh();
	}

    public override void Select()
    {
        // Margins are shown only while the furniture lies inside a room.
        if (this.IsAvailableFurniture())
        {
            ShowMargin(true);
        }
        else
        {
            ShowMargin(false);
        }

        this.SelectFurniture();

        is3DCamera = false;
        
        EventDispatcher.Trigger("LAYOUT_SHOUEDITORUI", this, 0f);
    }

    public override void DeSelect()
    {
        base.DeSelect();
        ShowBound(false);
        this.SelectShow(false);

        //界墙（delete）的时候没有点击空白处导致属性消除
        EventDispatcher.Trigger("LAYOUT_HIDEEDITORUI", this);

        // Hides the prefab's "Property" child, but only if a prefab exists.
        if (this.FurnitureView.prefab != null)
        {
            this.FurnitureView.prefab.transform.Find("Property").gameObject.SetActive(false);
        }
    }

    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                // A platform bed selects a rectangle on the floor plane: half its length along
                // Axis, and three times its depth on each side.
                if (boundComponent.Type == ComponentEnum.PlatformBed)
                {
                    Vector3[] vectors = new Vector3[4];
                    Vector3 pos = boundComponent.Center;
                    pos.y = 0;
                    // Axis turned 90 degrees in the XZ plane. Example: Axis (1,0,0) with Size.x 2
                    // and Size.z 1 gives a rectangle 2 wide and 6 deep around the center at y = 0.
                    Vector3 normal = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                    Vector3 offset_x = boundComponent.Axis * Extension.Abs(boundComponent.Size.x) * 0.5f;
                    Vector3 offset_z = normal * Extension.Abs(boundComponent.Size.z) * 3.0f;
                    vectors[0] = pos - offset_x + offset_z;
                    vectors[1] = pos + offset_x + offset_z;
                    vectors[2] = pos + offset_x - offset_z;
                    vectors[3] = pos - offset_x - offset_z;
                    return vectors;
                }
                else
                {
                    return boundComponent.bounds;
                }
            }
            else
            {
                return new Vector3[0];
            }

        }
        // Assignments are ignored; the area is always computed from the bound.
        set
        {

        }
    }

    #region 2D/3D拖拽

    public bool IsSelected3D { get; set; }

    public void Select3D()
    {
        ShowOutBox(true);
        is3DCamera = true;
        EventDispatcher.Trigger("LAYOUT_SHOUEDITORUI", this, 0f);

        boundComponent.CalculateBounds();

        SelectShow(false);

        // Subscribes the 3D drag handlers to MYInput.
        MonoSingleton<MYInput>.Instance.beginDrag += BeginDrag3D;
        MonoSingleton<MYInput>.Instance.drag += Draging3D;
        MonoSingleton<MYInput>.Instance.endDrag += EndDrag3D;

        IsSelected3D = true;
    }

    public void DeSelect3D()
    {
        ShowOutBox(false);
        SelectShow(false);

        EventDispatcher.Trigger("LAYOUT_HIDEEDITORUI", this);

        // Assigning null removes every subscriber of these MYInput events, not only this
        // controller's handlers.
        MonoSingleton<MYInput>.Instance.beginDrag = null;
        MonoSingleton<MYInput>.Instance.drag = null;
        MonoSingleton<MYInput>.Instance.endDrag = null;

        IsSelected3D = false;
    }

    public override bool CanDrag()
    {
        // Every drag handler returns early while numeric editing is active.
        return !IsEditing;
    }

    public override void BeginDrag2D()
    {
        if (!this.CanDrag())
        {
            return;
        }
        isDragOut2D = false;
        oldBound = (BoundComponent)this.boundComponent.Clone();
        beginDragPosition = boundComponent.Center;
        //拖动户型构件的时候界墙隐藏属性面板（下同3D）
        ShowBound(false);
        ShowMargin(false);

        // Example: grabbing at (3,0,2) with the center at (2,0,2), then moving the mouse to
        // (4,0,2), gives a delta of (1,0,0) and a new center at (3,0,2). The grab point keeps its
        // place under the cursor.
        downWorldPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        this.FurnitureView.Draw2D();

        EventDispatcher.Trigger("LAYOUT_HIDEEDITORUI", this);
    }

    public override void Draging2D()
    {

        if (!this.CanDrag())
        {
            return;
        }
        Vector3 deltaPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition) -
            downWorldPosition;

        Vector3 movePosition = beginDragPosition + deltaPosition;

        // The base move places the bound without snapping; the in-room check then decides whether
        // margins are shown and snapped.
        base.Move(movePosition);

        if (IsAvailableFurniture())
        {
            ShowMargin(true);
            Furnituremargin(movePosition);
        }
        else
        {
            ShowMargin(false);
        }
        ShowBound(true);
        this.FurnitureView.Draw2D();
    }
    /// <summary>
    /// 拖拽家具的时候是否拖出范围
    /// </summary>
    private bool isDragOut2D = false;
    /// <summary>
    /// Latches on the first frame a 3D drag leaves every room, so availableBound keeps the bound of
    /// that first frame only.
    /// </summary>
    private bool isDragOut3D = false;

    /// <summary>
    /// Snapshot from BeginDrag3D, kept apart from oldBound so 2D and 3D drags do not overwrite each
    /// other's start state.
    /// </summary>
    private BoundComponent oldBound3D;
    public override void EndDrag2D()
    {
        if (!this.CanDrag())
        {
            return;
        }
        endDragPosition = boundComponent.Center;

        if (Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.05f && oldBound != null)
        {

            FurnitureMoveCommand command = new FurnitureMoveCommand(boundComponent);
            command.PassPositionValue(oldBound);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
        }

        // Bounds are recomputed once at drag end, after the command captured the final state.
        boundComponent.CalculateBounds();

        ShowBound(true);
        if (IsAvailableFurniture())
        {
            ShowMargin(true);
        }
        else
        {
            ShowMargin(false);
        }
        this.FurnitureView.Draw2D();
    }

    public override void Move(Vector3 worldPosition)
    {
        // Same post-move handling as Draging2D, used by Correct and by Draging3D.
        base.Move(worldPosition);
        if (IsAvailableFurniture())
        {
            ShowMargin(true);
            Furnituremargin(worldPosition);
        }
        else
        {
            ShowMargin(false);
        }
        ShowBound(true);
        this.FurnitureView.Draw2D();

    }
    /// <summary>
    /// Cleared when a margin snap was applied; wall snapping then gets skipped for this move.
    /// </summary>
    bool isadsorb = true;
    /// <summary>
    /// A margin shorter than this is closed by moving the full margin length.
    /// </summary>
    private float adsorbdistance = 0.05f;
    /// <summary>
    /// A gap to a wall segment at or below this, after subtracting half the furniture size and half
    /// the wall thickness, makes that wall a snap target.
    /// </summary>
    private float axisdistance = 0.15f;
    void Furnituremargin(Vector3 movePosition)
    {
        isadsorb = true;
        // Reads both margins directly, so both must exist; callers reach this only after
        // IsAvailableFurniture succeeds.
        float leftwallDis = Vector3.Distance(marginCtrl.margins[0].from, marginCtrl.margins[0].to);
        float rightwallDis = Vector3.Distance(marginCtrl.margins[1].from, marginCtrl.margins[1].to);

        // Shifts by the whole margin vector, so the near side lands on the margin's end point. The
        // else branch below discards this shift when the left margin is long enough.
        Vector3 offsetMove = movePosition + (marginCtrl.margins[0].to - marginCtrl.margins[0].from);
        alignSegments = ComponentAlignHelper.BuildAlignSegments(0);
        string FurnitureAxisWallId = null;
        //吸附距离的判断，当前距离标线和墙距小于吸附距离的不吸附。
        if (leftwallDis <= adsorbdistance)
        {
            isadsorb = false;
            base.Move(offsetMove);

        }
        else
        {
            isadsorb = true;
            offsetMove = movePosition;
        }
        if (rightwallDis <= adsorbdistance)
        {
            isadsorb = false;
            // The right margin shift is added on top of any left shift already applied.
            offsetMove = offsetMove + (marginCtrl.margins[1].to - marginCtrl.margins[1].from);
            base.Move(offsetMove);

        }
        //轴线的判断，当前距离轴线是否小于阈值。
        for (int i = 0; i < alignSegments.Count; i++)
        {
            var p = offsetMove;
            p.y = 0;
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(alignSegments[i].id);
            // Example: a segment 0.5 from the point, Size.z 0.6 and wall thickness 0.2 give 0.5 -
            // 0.3 - 0.1 = 0.1, which is within axisdistance.
            float zDis = alignSegments[i].seg.DistanceTo(p) - Extension.Abs(boundComponent.Size.z) / 2 - wall.Tickness / 2;
            float xDis = alignSegments[i].seg.DistanceTo(p) - Extension.Abs(boundComponent.Size.x) / 2 - wall.Tickness / 2;

            if (zDis<=axisdistance)
            {
                // When several segments qualify, the last one in the list wins.
                FurnitureAxisWallId = alignSegments[i].id;
               
            }
            if (xDis <= axisdistance)
            {
                FurnitureAxisWallId = alignSegments[i].id;
            }

        }
        //执行吸附到轴线的方法
        if (FurnitureAxisWallId != null && isadsorb == true)
        {
            // Runs only if no margin snap happened in this call; Align resets the axis to follow
            // the wall.
            this.Align(FurnitureAxisWallId);

            this.boundComponent.CenterOffset();
            this.boundComponent.CalculateBounds();

        }
        ShowMargin(true);
    }
    
    public override void Align(string alignId)
    {
        if (string.IsNullOrEmpty(alignId))
            return;

        WallManager mgr = Singleton<HouseDriver>.Instance.WMgr;
        // Returns without change unless the wall manager has this id and the wall is on the
        // current level.
        if (mgr.Controllers.ContainsKey(alignId))
        {
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(alignId);
            if(wall==null)
                return;
            this.AlignWallThickness = wall.Tickness;

            var v3 = wall.GetInPoint();
            alignV1 = v3.v1;
            alignV2 = v3.v2;

            //判断墙是不是逆时针，如果是正序的墙则顺序不变，如果是倒序的墙则顺序交换
            string roomId = ComponentAlignHelper.AlignRoomWall(alignId);
            string p1 = wall.P1;
            string p2 = wall.P2;
            Room room = HouseHelper.House.FindCurrentLevelRoom(roomId);
            if (room != null)
            {
                // Inner points are swapped when the room's vertex order runs against the wall's P1
                // to P2 order, so alignV1 to alignV2 follows the room's direction.
                bool _path_is_anticlockwise = room.Vertex.FindNextVector3(p1, p2);//表示这个房间是不是逆时针
                if (!_path_is_anticlockwise)
                {
                    alignV1 = v3.v2;
                    alignV2 = v3.v1;
                }
            }
            
            AlignId = alignId;

            //设置镜像
            bool commonColumn = HouseHelper.CommonWall(wall);
            Vector3 proVec = MathHelper.ProjectPointOnLineSegment(alignV1, alignV2, boundComponent.Center);
            // A zero projection leaves Axis unchanged.
            if (proVec != Vector3.zero)
            {
                Vector3 normal = (alignV2 - alignV1).normalized;
                if (commonColumn) 
                {
                    Vector3 vfc = BoundComponent.Center - proVec;//垂足引出指向构件中心的向量
                    Vector3 v2 = (alignV2 - alignV1).normalized;//墙面的向量
                    // Example: wall direction (1,0,0) with the center on the +z side gives a cross
                    // product of (0,-1,0). Since y < 0, Axis becomes (-1,0,0).
                    var cor = Vector3.Cross(v2, vfc.normalized);//叉乘右边为内部方向
                    if (cor.y < 0)
                        boundComponent.Axis = -normal;
                    else
                        boundComponent.Axis = normal;
                }
                else
                    boundComponent.Axis = normal;
            }
        }
    }

    /// <summary>
    /// Pushes the furniture back into its room: the point returned by GetBoundToPolygonMaxPoint is
    /// moved onto the point where the line toward the room center meets the inner polygon.
    /// </summary>
    public void Correct()
    {
        if (RoomCtrl == null)
            return;

        var maxPoint = ComponentAlignHelper.GetBoundToPolygonMaxPoint(boundComponent, RoomCtrl);
        // Reading RoomCtrl first fills the roomCtrl field used here.
        var center = roomCtrl.Center;

        Vector3 pos = MathHelper.GetLine2PolygonIntersectionPoint(maxPoint, center, RoomCtrl.Room.InPolygon.ToArray());

        // Example: center (5,0,5), maxPoint (6,0,5) and pos (5.5,0,5) give a new center of
        // (4.5,0,5).
        Move(boundComponent.Center - maxPoint + pos);

    }

    public virtual void BeginDrag3D()
    {
        if (!this.CanDrag())
        {
            return;
        }
        EventDispatcher.Trigger<FurnitureController>("LAYOUT_HIDEEDITORUI", this);

        beginDragPosition = boundComponent.Center;
        oldBound3D = (BoundComponent)this.boundComponent.Clone();
        isDragOut3D = false;
    }

    /// <summary>
    /// Scale for turning input delta into world distance in Draging3D.
    /// </summary>
    float moveSpeed = 15;
    private Vector3 offsetMove = Vector3.zero;
    public virtual void Draging3D()
    {
        if (!this.CanDrag())
        {
            return;
        }
        // Input moves the prefab along the camera's flattened forward and right. Example:
        // DeltaPos.y 100 with Screen.width 1500 gives 100 / 1500 * 15 = 1 unit forward.
        Vector3 offsetForward = new Vector3(Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.forward.x, 0, Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.forward.z).normalized * MYInput.DeltaPos.y / Screen.width * moveSpeed;
        Vector3 offsetRight = new Vector3(Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.right.x, 0, Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.right.z).normalized * MYInput.DeltaPos.x / Screen.height * moveSpeed;

        this.FurnitureView.prefab.transform.Translate(offsetForward, Space.World);
        this.FurnitureView.prefab.transform.Translate(offsetRight, Space.World);

        // The prefab is translated first; Move then places the bound at its new position.
        Move(this.FurnitureView.prefab.transform.position);
        if (!IsAvailableFurniture())
        {
            if (!isDragOut3D)
            {
                availableBound = (BoundComponent)this.boundComponent.Clone();
                isDragOut3D = true;
            }
        }
        else
        {
            isDragOut3D = false;
        }
        UpdateOverHit();
    }

    public virtual void EndDrag3D()
    {
        if (!this.CanDrag())
        {
            return;
        }
        EventDispatcher.Trigger("LAYOUT_SHOUEDITORUI", this, 0f);

        endDragPosition = boundComponent.Center;
        // oldBound3D comes from BeginDrag3D, which runs before any end event.
        if (Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.05f)//距离不变的情况下点击会出现记录一次命令
        {
            FurnitureMoveCommand command = new FurnitureMoveCommand(boundComponent);
            command.PassPositionValue(oldBound3D);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
        }

        boundComponent.CalculateBounds();
        // Redraws the 2D plan so it matches the 3D drag result.
        this.FurnitureView.Draw2D();
    }

    public void DrawIcon()
    {
        this.FurnitureView.DrawIcon();
    }
    #endregion

    public void Mirror()
    {
        FurnitureMirrorCommand exueCommand = new FurnitureMirrorCommand(boundComponent);
        // The command runs once before it is stored, so the stack holds an already applied step.
        exueCommand.Execute();
        Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(exueCommand);      
    }

    /// <summary>
    /// Negates x when isMirrorRight, else z. Example: Size (2,1,0.5) becomes (-2,1,0.5) or
    /// (2,1,-0.5).
    /// </summary>
    public void MirrorExcute()
    {
        Furniture furniture = boundComponent as Furniture;
        if (furniture != null)
        {
            if (furniture.isMirrorRight)
            {
                furniture.Size = new Vector3(-furniture.Size.x, furniture.Size.y, furniture.Size.z);

            }
            else
            {
                furniture.Size = new Vector3(furniture.Size.x, furniture.Size.y, -furniture.Size.z);
            }
        }
        boundComponent.CalculateBounds();
        this.Draw2D();
    }

    public void MirrorUndo()
    {
        // Negating the same component again restores the size, as long as isMirrorRight has not
        // changed.
        this.MirrorExcute();
    }


    /// <summary>
    /// Shared between RotateBefore and RotateAfter; RotateAfter needs a prior RotateBefore, or
    /// command is null.
    /// </summary>
    FurnitureRotateCommand command;
    public void RotateBefore()
    {
        command = new FurnitureRotateCommand(boundComponent);
        command.PassOldValue(boundComponent);
    }

    public void RotateAfter()
    {
        command.PassNewValue(boundComponent);
        Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
    }

    /// <summary>
    /// The angle is an absolute yaw, not a step. Axis is read back from the icon's right vector.
    /// </summary>
    public void RotateAngle(float angle)
    {
        Debug.Log(this.FurnitureView.prefab);
        if (this.FurnitureView.furnitureIcon != null)
            this.FurnitureView.furnitureIcon.transform.localEulerAngles = new Vector3(0.0f, angle, 0.0f);

        if (this.FurnitureView.prefab != null)
            this.FurnitureView.prefab.transform.localEulerAngles = new Vector3(0.0f, angle, 0.0f);

        if (this.FurnitureView.furnitureIcon != null)
        {
            boundComponent.Axis = this.FurnitureView.furnitureIcon.transform.right;
        }
        boundComponent.CalculateBounds();
        if (!IsAvailableFurniture())
        {
            boundComponent.CalculateBounds();
        }
        this.FurnitureView.Draw2D();
        if (IsSelected)
        {
            SelectShow(true);
        }
    }

    public void RotateCommand(BoundComponent com)
    {
        // Restores a rotation snapshot onto the icon first, and onto the prefab only when it is
        // active. Axis is then read back from the icon.
        this.FurnitureView.furnitureIcon.transform.right = com.Axis;
        this.FurnitureView.furnitureIcon.transform.position = com.Center;

        if (boundComponentView.prefab != null && boundComponentView.prefab.activeSelf == true)
        {
            boundComponentView.prefab.transform.right = com.Axis;
            boundComponentView.prefab.transform.position = com.Center;
        }

        boundComponent.Axis = this.FurnitureView.furnitureIcon.transform.right;
        boundComponent.Center = com.Center;
        boundComponent.CalculateBounds();
        this.FurnitureView.Draw2D();
        SelectShow(false);
    }

    public void Delete()
    {

        EventDispatcher.Trigger("LAYOUT_HIDEEDITORUI", this);

         

        // Changes happen only on confirmation: 3D deselection, a delete command that runs and is
        // stored, and camera control switched back on. Cancelling only shows the editor UI again.
        MessageBoxUI.Instance.Display(string.Empty, "确定删除该构件?",
             () =>
             {
                 DeSelect3D();
                 var command = Singleton<HouseComponentCommandRoute>.Instance.GetDeleteCommand(this.boundComponent);
                 command.Execute();
                 Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
                 Camera2DCtrl.unControllable = false;
             }, () =>
             {
                 EventDispatcher.Trigger("LAYOUT_SHOUEDITORUI", this, 0f);
             });
    }

    public virtual void ShowFurniture3D(bool isShow)
    {
        if (boundComponentView.prefab != null)
        {
            boundComponentView.prefab.SetActive(isShow);
        }
    }

    public bool EqualsPrefab(GameObject go)
    {
        return boundComponentView.prefab.Equals(go);
    }

    /// <summary>
    /// 家具的拖动撤销重做
    /// </summary>
    public void furnitureUndoRedo()
    {
        // Uses oldBound from the last EnterEdit or BeginDrag2D.
        FurnitureMoveCommand command = new FurnitureMoveCommand(boundComponent);
        command.PassPositionValue(oldBound);
        Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
    }
}
