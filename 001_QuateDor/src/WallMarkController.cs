/*
 * Controllers for wall marks and weak electric boxes that sit on a wall and are sized from an edit
 * panel. Each offset method changes Size, Center or the floor distance. It then recomputes bounds
 * or centre and refreshes the view, and several redraw the margin lines from marginCtrl. A single
 * margin, margins[0], measures the mark's place along its wall, and OffsetHMargin keeps it within
 * the wall length. WeakElectricBoxController swaps in its own view and reads the floor distance
 * from WeakElectricBox.
 */
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

public class WallMarkController : BoundComponentController, IMargin, IOffsetLength, IOffsetWidth, IOffsetHeight, IOffsetHMargin, IOffsetDistance2Floor, IUpdate3D
{
    protected MarginController marginCtrl;
    public WallMarkController()
    {
        // Margin controller built with direction (1,0); only margins[0] is read below.
        marginCtrl = new MarginWallController(new UnityEngine.Vector2(1, 0));
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new WallMarkView(boundComponent as WallMark);
        }
    }
    public override float[] SelectParamsValue {
        get {
            return new float[]{6,6};
        }
        set {}
    }
    public override UnityEngine.Vector3[] SelectArea {
        get {
            if (boundComponent != null)
            {
                // Selection uses the icon component's bounds rather than the mark's own, and gives
                // an empty array with no component.
                return boundComponentView.GetIconComponent.bounds;
            }
            return new Vector3[0]; ;
        }
        set {}
    }
    protected override BoundComponent SelectShowBound()
    {
        return boundComponentView.GetIconComponent;
    }
    public override void AlignCheck(Vector3 worldPostion)
    {
        // Segments are rebuilt on each check and handed, with this controller, to the room-wall
        // alignment test.
        BuildSegments(false);
        ComponentAlignHelper.AlignRoomWallCheck(worldPostion, this.alignSegments, this);
    }
    public override bool IsAvailable()
    {
        // Valid only when aligned, when the base check passes and when AlignInRoom returns an id.
        // A message is shown only when that room lookup fails.
        bool isMeting = false;
        if (!string.IsNullOrEmpty(AlignId) && base.IsAvailable())
        {
            isMeting = !string.IsNullOrEmpty(ComponentAlignHelper.AlignInRoom(this.boundComponent));
            if (!isMeting)
            {
                UIControl.UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return isMeting;
    }
    public override void AlignAvailable()
    {
        CalculateMargin();
        // After a valid alignment the margin is recomputed and the cached segments are dropped.
        alignSegments = null;
    }
    public override string [] EditParams {
        get {
            return Config3D.WALL_MARK_PARAMS;
        }
    }
    /// <summary>
    /// Five values: length (Size.x), margin, width (Size.z), height (Size.y) and floor distance,
    /// each rounded to an int.
    /// </summary>
    public override int [] EditParamsValue {
        get {
            return new int[]{boundComponent.Size.x.Round2Int(),marginCtrl.margins[0].distance.Round2Int(),boundComponent.Size.z.Round2Int(),boundComponent.Size.y.Round2Int(),WallMark.Distance2Floor.Round2Int()};
        }
        set {}
    }
    public override bool ApplyEdit(int[] value)
    {
        bool result = base.ApplyEdit(value);
        if(result){
            // A successful edit records a full-house snapshot so the change can be undone.
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        return result;
    }
    public override void RefreshData(){
        base.RefreshData();
        CalculateMargin();
    }
    public void OffsetHMargin(float offset)
    {
        WallBase align = HouseHelper.House.FindCurrentLevelWall(this.AlignId);
        if (align != null)
        {
            // A move that would push the far end past the wall is refused. One that would make the
            // margin negative is clamped to zero. Example: margin 30, length 80, wall 100, offset
            // -50 gives 60 ≤ 100, so it is allowed, then clamped to -30.
            if (marginCtrl.margins[0].distance + offset + boundComponent.Size.x > align.GetLength())
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return ;
            }
            if (marginCtrl.margins[0].distance + offset < 0)
            {
                offset = -marginCtrl.margins[0].distance;
            }
            // The margin's start point and the component move by the same vector, and the distance
            // is recomputed from the new start.
            Vector3 offsetVector = -marginCtrl.margins[0].direction * offset;
            marginCtrl.margins[0].from += offsetVector;
            marginCtrl.margins[0].CalDistance();
            Offset(offsetVector);
            boundComponentView.Refresh();
            marginCtrl.SetMarginsRender(boundComponentView.prefab);
            boundComponentView.TempSetTarget();
        }
    }
    public virtual void OffsetLength(float lengthOffset)
    {
        bool isTransboundary = false;
        // CalculateMove gives the centre shift for the new length and flags a change that goes out
        // of bounds, in which case nothing is altered.
        Vector3 offset = CalculateMove(lengthOffset, out isTransboundary);
        if (isTransboundary)
        {
            return;
        }

        boundComponent.Size.x += lengthOffset;
        if (offset != Vector3.zero)
        {
            boundComponent.Center += offset;
        }
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
        CalculateMargin();
    }
    /// <summary>
    /// 是否超出
    /// </summary>
    private bool Transboundary()
    {
        string alignId = ComponentAlignHelper.FurnitureInRoom(this.boundComponent);
        if (string.IsNullOrEmpty(alignId))
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法超出户型墙体");
            return true;
        }
        else
        {
            return false;
        }
    }
    public virtual void OffsetWidth(float ticknessOffset)
    {
        boundComponent.Size.z += ticknessOffset;
        // The centre moves half the change along the normal (Axis.z, 0, -Axis.x). With Axis
        // (1,0,0) and +10 the normal is (0,0,-1), so the centre moves 5 toward -z.
        Vector3 v = new Vector3(boundComponent.Axis.z, 0, -boundComponent.Axis.x);
        Vector3 offsetVector = v * ticknessOffset * 0.5f;
        boundComponent.Center += offsetVector;
        boundComponent.CalculateBounds();
        boundComponentView.Refresh();
    }

    public virtual void OffsetHeight(float heightOffset)
    {
        boundComponent.Size.y += heightOffset;
        boundComponent.CenterOffset();
        boundComponentView.Refresh();
    }

    /// <summary>
    /// Virtual so WeakElectricBoxController can store the distance on its WeakElectricBox instead.
    /// </summary>
    public virtual void OffsetDistance2Floor(float Offset)
    {
        WallMark.Distance2Floor += Offset;
        WallMark.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }
    public WallMark WallMark
    {
        get
        {
            return boundComponent as WallMark;
        }
    }
    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Lines are black at alpha 87 of 255.
            marginCtrl.SetColor((Color)new Color32(0,0,0,87));
            marginCtrl.MarginLine(isShow);
        }
    }
    public void CalculateMargin()
    {
        // Only an aligned component gets margins, and drawing waits until the view and its prefab
        // exist.
        if (!string.IsNullOrEmpty(AlignId))
        {
            marginCtrl.CalculateMargin(boundComponent);
            boundComponent.CenterOffset();
            if (boundComponentView != null && boundComponentView.prefab)
            {
                marginCtrl.SetMarginsRender(boundComponentView.prefab);
                boundComponentView.TempSetTarget();
            }
        }
    }
    public void Update3D(bool isShow)
    {
        boundComponentView.Update3D(isShow);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }
}

public class WeakElectricBoxController : WallMarkController
{
    public WeakElectricBoxController():base()
    {
    }
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new WeakElectricBoxView(boundComponent as WeakElectricBox);
        }
    }
    public WeakElectricBox WeakElectricBox
    {
        get
        {
            return boundComponent as WeakElectricBox;
        }
    }
    /// <summary>
    /// Same five values as the base, with the floor distance read through the WeakElectricBox cast.
    /// </summary>
    public override int[] EditParamsValue {
        get {
            return new int[]{boundComponent.Size.x.Round2Int(),marginCtrl.margins[0].distance.Round2Int(),boundComponent.Size.z.Round2Int(),boundComponent.Size.y.Round2Int(), WeakElectricBox.Distance2Floor.Round2Int()};
        }
        set {}
    }
    public override void OffsetDistance2Floor(float Offset)
    {
        WeakElectricBox.Distance2Floor += Offset; 
        WeakElectricBox.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }
}
