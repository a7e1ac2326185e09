/*
 * Controls a pillar placed in a room and keeps two margins, one per side, through a
 * MarginRoomController. Size and margin edits move the center, then bounds and margins are
 * recomputed and the view is refreshed. The margin distances and sizes also feed the numeric edit
 * values and an exposed-wall-face area. The margins array is read in many places, so
 * CalculateMargin must have filled it before edit values, face area or margin offsets are used.
 */
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;

public class PillarBaseController : BoundComponentController, IMargin, IArea, IOffsetLength, IOffsetWidth, IOffsetHeight, IOffsetHMargin, IOffsetVMargin ,IUpdate3D
{
    protected MarginController marginCtrl;

    protected HouseComponentManager hMgr;
    public PillarBaseController()
    {
        hMgr = Singleton<HouseDriver>.Instance.HMgr;
        marginCtrl = new MarginRoomController(new Vector2(1, 1));
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new PillarBaseView(boundComponent as PillarBase);
        }
    }

    public override void RefreshData()
    { 
        boundComponent.CalculateBounds();
        // Bounds are always recalculated, but margins are recomputed and the view refreshed only
        // once the pillar has an AlignId.
        if (!string.IsNullOrEmpty(AlignId)) 
        { 
            CalculateMargin();
            boundComponentView.Refresh();
        }
    }
     
    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                return boundComponent.SelectArea(0.7f, 0.7f);
            }
            return new Vector3[] { };
        }
        set
        {}
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.PILLAR_BASE_PARAMS;
        }
    }

    public override int[] EditParamsValue
    {
        get
        {
            // Values are listed in this order: margin 0, margin 1, height (y), x, z, each rounded
            // to an int.
            return new int[] { marginCtrl.margins[0].distance.Round2Int(), marginCtrl.margins[1].distance.Round2Int(),  boundComponent.Size.y.Round2Int(), boundComponent.Size.x.Round2Int(), boundComponent.Size.z.Round2Int() };
        }
        set
        {
            
        }
    }

    public override bool ApplyEdit(int[] value)
    {
        // An undo command is recorded only when the base class accepted the edit.
        var apply =  base.ApplyEdit(value);
        if (apply)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        return apply;
    }


    public float DoorAndWindowArea()
    {
        return 0.0f;
    }

    /// <summary>
    /// Each side's face is its size times WALL_HEIGHT, counted twice when its margin is positive
    /// and once otherwise. Example: Size.x = 40, Size.z = 30, WALL_HEIGHT = 280, margins 0 and 50
    /// give 11200 + 16800 = 28000.
    /// </summary>
    public float WallFaceArea()
    {
        if (boundComponent == null)
        {
            return 0;
        }
        float total = 0;
        float p0 = boundComponent.Size.x * Config3D.WALL_HEIGHT;
        float p2 = boundComponent.Size.z * Config3D.WALL_HEIGHT;
        if (marginCtrl.margins[0].distance > 0)
        {
            total += p0 * 2;
        }
        else
        {
            total += p0;
        }
        if (marginCtrl.margins[1].distance > 0)
        {
            total += p2 * 2;
        }
        else
        {
            total += p2;
        } 
        return total;
    }

    public override void AlignCheck(Vector3 worldPosition)
    {
        BuildSegments();
        // The alignment segments are rebuilt before every check, and |Size.z| is passed as the
        // pillar's depth.
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, boundComponent.Size.z.Abs());
    }

    public override bool IsAvailable()
    {
        bool result = false;
        // Availability needs both the base check and a room id for the bounds; the wall-overlap
        // result is only logged.
        if (base.IsAvailable())
        {
            var id= ComponentAlignHelper.AlignInRoom(boundComponent);
            WallBase wall;
            Debug.Log("相交情况："+ Extension3D.OverLapWallCheck(boundComponent,out wall));
            if (!string.IsNullOrEmpty(id))
            {
                result = true;
            } 
        }
        return result;
    }

    /// <summary>
    /// Bounds and margins are refreshed first; the room id is adopted only if no AlignId is set
    /// yet. Clearing alignSegments makes the next AlignCheck rebuild them.
    /// </summary>
    public override void AlignAvailable()
    {
        boundComponent.CalculateBounds();
        CalculateMargin();
        if (string.IsNullOrEmpty(AlignId))
        {
            var id = ComponentAlignHelper.AlignInRoom(boundComponent);
            if (!string.IsNullOrEmpty(id))
            {
                AlignId = id;
            }
        }
        alignSegments = null;
    }
     
    public void Offset(float hOffset,float vOffset)
    {
        // A horizontal move goes against margins[0]'s direction and a vertical move against
        // margins[1]'s direction. Each margin's start takes the whole move, but its end takes only
        // the other axis's share, so only its own axis changes its length. Example: hOffset 10
        // leaves margins[0].to fixed and changes that distance by 10.
        var hOffsetV3 = -marginCtrl.margins[0].direction * hOffset;
        var vOffsetV3 = -marginCtrl.margins[1].direction * vOffset;
        var moveOffset = hOffsetV3 + vOffsetV3;
        marginCtrl.margins[1].from += moveOffset; 
        marginCtrl.margins[1].to += hOffsetV3;
        marginCtrl.margins[1].CalDistance(); 

        marginCtrl.margins[0].from += moveOffset;
        marginCtrl.margins[0].to += vOffsetV3;
        marginCtrl.margins[0].CalDistance(); 

        // The pillar is moved by the combined offset before the margin renderers and the view are
        // redrawn.
        Offset(moveOffset);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.Refresh();
    }

    public void OffsetHMargin(float offset)
    {
        Offset(offset,0);
    }

    public void OffsetVMargin(float offset)
    {
        Offset(0, offset);
    }

    public virtual void SetScaleOffset(Vector3 scaleOffset)
    {
        // The center shifts by half the offset against the margin directions (z with margins[0], x
        // with margins[1]), so the edge facing each margin stays put while the opposite edge
        // moves; y only changes height.
        var scaleOffsetV3 = -(marginCtrl.margins[0].direction * scaleOffset.z + marginCtrl.margins[1].direction * scaleOffset.x );
        boundComponent.Center += scaleOffsetV3 * 0.5f;
        boundComponent.Size += scaleOffset;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        CalculateMargin();
        boundComponentView.Refresh();
    }

    private bool Transboundary()
    {
        string id = ComponentAlignHelper.FurnitureInRoom(boundComponent);
        if (string.IsNullOrEmpty(id))
        {
            UIControl.UIPage.ShowPage<DebugShow>("无法超出户型墙体");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Length edits z, width edits x and height edits y, all through SetScaleOffset.
    /// </summary>
    public virtual void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }

    public virtual void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    public void OffsetHeight(float offset)
    {
        SetScaleOffset(new Vector3(0, offset, 0));
    }

    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Margin lines are drawn semi-transparent black (alpha 87 of 255).
            marginCtrl.SetColor(new Color32(0, 0, 0, 87));
            marginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin()
    {
        // The margins are recalculated and the center re-offset; the renderers update only when a
        // view prefab already exists.
        marginCtrl.CalculateMargin(boundComponent);
        boundComponent.CenterOffset();
        if (boundComponentView != null && boundComponentView.prefab)
        {
            marginCtrl.SetMarginsRender(boundComponentView.prefab);
        }
    }
     
    /// <summary>
    /// The margin renderers are re-attached after the 3D toggle, so the view's prefab must exist.
    /// </summary>
    public virtual void Update3D(bool isShow)
    {
        boundComponentView.Update3D(isShow);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }  
}
