/*
 * Controls a wall-mounted furniture item through 2D and 3D selection, dragging, numeric editing,
 * mirroring, rotation and deletion. Selection changes raise the wall show and hide events that
 * drive the edit panel, and is3DCamera tells that panel which camera to project with. Drag and
 * edit sessions store a cloned bound and a start position when they begin; when they end, an
 * undoable move command is recorded if the item was placed validly and moved far enough. Select3D
 * attaches the 3D drag handlers to the shared input object, and DeSelect3D detaches them.
 */
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using DG.Tweening;
using System;


public class TheWallFurnitureController : WallMarkController,IDrawIcon,IDrag3D,ISelect3D,IFurniture
{
    /// <summary>
    /// Multiplier converting a drag delta, taken as a fraction of the screen size, into world
    /// movement in Draging3D.
    /// </summary>
    private float moveSpeed = 15;
    public GameObject furnitureIcon;

    private RoomController roomCtrl;
    private Vector3 endDragPosition;
    private bool isDragOut3D;
    BoundComponent oldBound;
    Vector3 beginDragPosition;
    /// <summary>
    /// Holds the rotate command between RotateBefore and RotateAfter; RotateAfter depends on
    /// RotateBefore having run first.
    /// </summary>
    FurnitureRotateCommand command;

    /// <summary>
    /// Set to false by Select and true by Select3D; the edit panel reads it to choose the 2D or 3D
    /// camera.
    /// </summary>
    public bool is3DCamera = false;

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new TheWallFurnitureView(boundComponent);
        }
    }

    public Transform Prefab()
    {
        return TheWallFurnitureView.prefab.transform;
    }

    protected TheWallFurnitureView TheWallFurnitureView
    {
        get { return boundComponentView as TheWallFurnitureView; }
    }

    /// <summary>
    /// Found lazily by scanning the rooms for one containing the item's centre; it stays null if
    /// none does, and a found room is kept until it is set again.
    /// </summary>
    public RoomController RoomCtrl
    {
        get
        {
            if (roomCtrl == null)
            {
                var rmgr = Singleton<HouseDriver>.Instance.RMgr;
                foreach (var item in rmgr.Controllers)
                {
                    var r = item.Value as RoomController;
                    if (r != null && r.PointInRoom(boundComponent.Center))
                    {
                        roomCtrl = r;
                        break;
                    }
                }
            }
            return roomCtrl;
        }
        set
        {
            roomCtrl = value;
        }
    }

    public void ShowOutBox(bool active)
    {
        TheWallFurnitureView.ShowOutBox(active);
    }

    public override void Select()
    {
        base.Select();
        is3DCamera = false;
        EventDispatcher.Trigger<TheWallFurnitureController, float>("LAYOUT_THEWALLSHOUEDITORUI", this,0f);
    }

    public override void DeSelect()
    {
        base.DeSelect();
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);
        if(TheWallFurnitureView.prefab!=null)
        {
            // The prefab must have a child named Property; Transform.Find returns null otherwise
            // and the access throws.
            TheWallFurnitureView.prefab.transform.Find("Property").gameObject.SetActive(false);
        }
    }

    public bool IsSelected3D { get; set; }

    public void Select3D()
    {
        ShowOutBox(true);
        is3DCamera = true;
        EventDispatcher.Trigger<TheWallFurnitureController, float>("LAYOUT_THEWALLSHOUEDITORUI", this,0f);
        boundComponent.CalculateBounds();

        SelectShow(true);

        // Handlers are added with +=; DeSelect3D later clears them.
        MYInput.Instance.beginDrag += BeginDrag3D;
        MYInput.Instance.drag += Draging3D;
        MYInput.Instance.endDrag += EndDrag3D;
    }

    public override void AlignMove(Vector3 worldPosition)
    {
        base.AlignMove(worldPosition);
        SelectShow(true);
    }

    public override void AlignAvailable()
    {
        // The highlight is hidden before the base class finalises alignment.
        SelectShow(false);
        base.AlignAvailable();
    }

    public override void Move(Vector3 worldPosition)
    {
        SelectShow(true);
        base.Move(worldPosition);
    }




    /// <summary>
    /// 施工墙上的构件
    /// </summary>
    public override void BeginDrag2D()
    {
        // Snapshot taken before the base drag moves the item, for the move command built in
        // EndDrag2D.
        oldBound = (BoundComponent)boundComponent.Clone();
        beginDragPosition = boundComponent.Center;
        base.BeginDrag2D();
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);
    }

    public override void Draging2D()
    {
        base.Draging2D();
        SelectShow(true);
    }

    public override void EndDrag2D()
    {
        // Without drag permission it returns before base.EndDrag2D runs.
        if (!CanDrag()) return;

        Singleton<DrawModeSize>.Instance.isShow = false;

        endDragPosition = boundComponent.Center;

        // A command is recorded only for a valid position, a shift of more than 0.05 and an
        // existing snapshot; a 0.03 shift records nothing.
        if (IsAvailable() && Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.05f && oldBound != null)
        {
            FurnitureMoveCommand cmd = new FurnitureMoveCommand(boundComponent);
            cmd.PassPositionValue(oldBound);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
        }
        base.EndDrag2D();
    }

    public void BeginDrag3D()
    {
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);
        oldBound = (BoundComponent)boundComponent.Clone();
        beginDragPosition = boundComponent.Center;
        // An item found by IsEnterDoor keeps its alignment (segments rebuilt, then re-aligned);
        // any other item is detached so it can move freely.
        if (Singleton<HouseDriver>.Instance.HMgr.IsEnterDoor(Id))
        {
            BuildSegments(true);
            Align(AlignId);
        }
        else
        {
            DeAlign();
        }
        isDragOut3D = false;
    }

    public void Draging3D()
    {
        // The camera's forward and right vectors are flattened onto the ground plane and scaled by
        // the drag delta; a vertical delta of 108 px on a 1080-wide screen moves 108 / 1080 * 15 =
        // 1.5 units forward.
        Vector3 forward = new Vector3(
                Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.forward.x,
                0,
                Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.forward.z
                ).normalized * MYInput.DeltaPos.y / Screen.width * moveSpeed;

        Vector3 right = new Vector3(
                Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.right.x,
                0,
                Singleton<HouseDriver>.Instance.CMgr.Camera3D.transform.right.z
                ).normalized * MYInput.DeltaPos.x / Screen.height * moveSpeed;

        Vector3 worldPosition = boundComponent.Center + forward + right;

            // Alignment is re-checked each frame only for items not found by IsEnterDoor.
            if (!Singleton<HouseDriver>.Instance.HMgr.IsEnterDoor(Id))
            {
                AlignCheck(worldPosition);
            }

        // An empty AlignId means free movement; otherwise the move is constrained by the
        // alignment.
        if (string.IsNullOrEmpty(AlignId))
        {
            Move(worldPosition);
        }
        else
        {
            AlignMove(worldPosition);
        }
        Draw2D();
    }

    public void EndDrag3D()
    {
        // A valid drop records a move command; an invalid one restores the alignment, axis and
        // start position from the snapshot.
        if (IsAvailable())
        {
            //移动命令
            BoundComponentMoveCommand cmd = new BoundComponentMoveCommand(boundComponent);
            cmd.PassPositionValue(oldBound);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
        }
        else
        {
            AlignId = oldBound.AlignId;
            boundComponent.Axis = oldBound.Axis;
            Move(beginDragPosition);
            Draw2D();
        }
        boundComponent.CalculateBounds();
        SelectShow(false);
        EventDispatcher.Trigger<TheWallFurnitureController, float>("LAYOUT_THEWALLSHOUEDITORUI", this,0f);
    }

    public void DeSelect3D()
    {
        ShowOutBox(false);
        SelectShow(false);
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);

        // Assigning null removes every subscriber on these input events, not only this item's
        // handlers.
        MYInput.Instance.beginDrag = null;
        MYInput.Instance.drag = null;
        MYInput.Instance.endDrag = null;
    }
    public void DrawIcon()
    {
        TheWallFurnitureView.DrawIcon();
    }
    public void ShowIcon(bool isShow)
    {
        TheWallFurnitureView.ShowIcon(isShow);
    }

    public override bool IsAvailable()
    {
        //碰撞检测
        bool inArea = false;
        // The item counts as placed validly when AlignInRoom returns a non-empty room id.
        string roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
        if (!string.IsNullOrEmpty(roomId))
        {
            inArea = true;
        }
        return inArea;
    }

    public bool IsAvailableFurniture()
    {
        //碰撞检测
        bool inArea = false;
        // Besides testing, a hit stores the room id as AlignId and caches that room's controller.
        string roomId = ComponentAlignHelper.FurnitureInRoom(boundComponent);
        if (!string.IsNullOrEmpty(roomId))
        {
            AlignId = roomId;
            roomCtrl = Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController;
            inArea = true;
        }
        return inArea;
    }

    #region Edit

    /// <summary>
    /// The boundComponent must be a Furniture; CenterOffset then recomputes the height, and the
    /// view, margins and edit target are refreshed.
    /// </summary>
    public override void OffsetDistance2Floor(float Offset)
    {
        (boundComponent as Furniture).Distance2Floor += Offset;
        (boundComponent as Furniture).CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                return boundComponent.bounds;
            }
            return new Vector3[] { };
        }
        // Assignments are ignored; the area always comes from the component's bounds.
        set
        {

        }
    }

    public override void EnterEdit()
    {
        // Snapshot compared in ExitEdit to decide whether a move command is recorded.
        beginDragPosition = boundComponent.Center;
        oldBound = (BoundComponent)boundComponent.Clone();
        base.DeSelect();
        base.EnterEdit();

        ShowOutBox(true);

        boundComponentView.prefab.SetActive(true);
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);
    }

    public override bool ApplyEdit(int[] value)
    {
        ShowOutBox(false);

        int[] temp = EditParamsValue;

        // The loop stops at the first differing entry, so breakNum ends as 0 or 1; value must be
        // at least as long as the current parameters.
        int breakNum = 0;
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i] != value[i])
            {
                breakNum++;
                break;
            }
        }

        if (breakNum != 0)
        {
            // The command is executed here before it is added to the undo history.
            TheWallFurnitureBaseModifyCommand cmd = new TheWallFurnitureBaseModifyCommand(boundComponent);
            cmd.PassModifyValue(value);
            cmd.Execute();
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
        }
        return !(breakNum == 0);
    }

    public override void ExitEdit()
    {
        // The teardown and move recording run only while editing, but the outline box is always
        // hidden.
        if (IsEditing)
        {
            endDragPosition = boundComponent.Center;
            NumkeyUI.Instance.Close();
            boundComponentView.Destroy3D();
            IsEditing = false;
            Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.PlanLayout, null);

            if (Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.05f && oldBound != null)
            {
                FurnitureMoveCommand cmd = new FurnitureMoveCommand(boundComponent);
                cmd.PassPositionValue(oldBound);
                Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
            }
        }
        ShowOutBox(false);
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.FURNITURE_WINDOWAC_PARAMS;
        }
    }

    public override int[] EditParamsValue
    {
        get
        {

            // Five entries: first margin, floor distance, then y, x and z sizes; absolute values
            // are used because mirroring negates size components.
            return new int[] {
                marginCtrl.margins[0].distance.Round2Int(),
                (boundComponent as Furniture).Distance2Floor.Round2Int(),//第二个参数相当于高度
                Mathf.Abs(BoundComponent.Size.y).Round2Int(),
                Mathf.Abs(BoundComponent.Size.x).Round2Int(),
                Mathf.Abs(BoundComponent.Size.z).Round2Int()
            };
        }
        set
        {
            // Arrays of the wrong length are logged and ignored.
            if (value.Length != EditParams.Length)
            {
                Debug.Log("参数不匹配");
                return;
            }
            ApplyEdit(value);
        }
    }

    #endregion

    #region 构件镜像
    public void Mirror()
    {
        FurnitureMirrorCommand cmd = new FurnitureMirrorCommand(boundComponent);
        cmd.Execute();
        Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
    }

    /// <summary>
    /// The flag is not changed here, so each call flips the same axis and a second call restores
    /// the size, which is why MirrorUndo just calls it again.
    /// </summary>
    public void MirrorExcute()
    {
        Furniture f = boundComponent as Furniture;
        if (f != null)
        {
            if (f.isMirrorRight)
            {
                f.Size = new Vector3(-f.Size.x, f.Size.y, f.Size.z);
            }
            else
            {
                f.Size = new Vector3(f.Size.x, f.Size.y, -f.Size.z);
            }
        }
        boundComponent.CalculateBounds();
        boundComponentView.Draw2D();
    }

    public void MirrorUndo()
    {
        MirrorExcute();
    }
    #endregion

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

    public void RotateAngle(float angle)
    {
    }

    public void RotateCommand(BoundComponent com)
    {
        // furnitureIcon must be assigned; its transform turns the axis into a rotation, and the
        // Axis stored below is read back from it.
        furnitureIcon.transform.right = com.Axis;
        furnitureIcon.transform.position = com.Center;

        // The 3D prefab is updated only when it exists and is active.
        if(boundComponentView.prefab!=null && boundComponentView.prefab.activeSelf)
        {
            boundComponentView.prefab.transform.right = com.Axis;
            boundComponentView.prefab.transform.position = com.Center;
        }

        boundComponent.Axis = furnitureIcon.transform.right;
        boundComponent.Center = com.Center;

        boundComponent.CalculateBounds();
        boundComponentView.Draw2D();

        SelectShow(false);
    }

    #region Delete
    public void Delete()
    {
        EventDispatcher.Trigger<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", this);
         // After confirmation the item is deselected in 3D, a delete command is executed and
         // recorded, and camera control is released; cancelling shows the edit panel again.
         MessageBoxUI.Instance.Display(string.Empty, "确定删除该构件?", () =>
        {
            DeSelect3D();
            HouseComponentDeleteCommand cmd = Singleton<HouseComponentCommandRoute>.Instance.GetDeleteCommand(boundComponent);
            cmd.Execute();
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(cmd);
            Camera2DCtrl.unControllable = false;
        },()=> {
            EventDispatcher.Trigger<TheWallFurnitureController, float>("LAYOUT_THEWALLSHOUEDITORUI", this,0f);
        }, true, true, 0f, false);

    }
    #endregion

    public void ShowFurniture3D(bool isShow)
    {
        if (boundComponentView.prefab != null)
        {
            boundComponentView.prefab.SetActive(isShow);
        }
    }

    public bool EqualsPrefab(GameObject go)
    {
        // Requires an existing prefab; it is compared to the given object with Equals.
        return boundComponentView.prefab.Equals(go);
    }

}
