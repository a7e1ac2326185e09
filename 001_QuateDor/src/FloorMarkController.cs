/*
 * Manages a mark laid on the floor inside a room, keeping it positioned by two margins measured
 * from nearby walls. Margin edits move the mark through Offset, which shifts both margin lines and
 * the model together. Height and diameter edits resize it through SetScaleOffset, which then
 * recomputes margins. Placement is accepted only when the bounds fall inside a room, whose id
 * becomes AlignId, and an applied edit that changes something pushes an undo command.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
using UIControl;
using QuateDor.ZHouse.Helper;

public class FloorMarkController : BoundComponentController, IMargin, IOffsetHMargin, IOffsetVMargin, IOffsetHeight, IOffsetDiameter, IUpdate3D
{
    /// <summary>
    /// Margin index 0 is driven by horizontal offsets and index 1 by vertical ones.
    /// </summary>
    MarginController marginCtrl;

    public FloorMarkController()
    {
        // Built in the constructor with a (1, 1) vector, so marginCtrl is set before InitView or
        // any edit runs.
        marginCtrl = new MarginRoomController(new Vector2(1, 1));
    }
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new FloorMarkView(boundComponent as FloorMark);
        }
    }

    public override void RefreshData()
    {
        // Bounds are always recalculated. Margins and the view are refreshed only once the mark
        // has an AlignId.
        boundComponent.CalculateBounds();
        if (!string.IsNullOrEmpty(AlignId))
        {
            CalculateMargin();
            boundComponentView.Refresh();
        }
    }
    public override float[] SelectParamsValue
    {
        get
        {
            return new[] { 6f, 6f };
        }
        set
        {
        }
    }
    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                return boundComponent.SelectArea(1.5f, 1.5f);
            }
            // Without a bound component an empty array is returned rather than null.
            return new Vector3[0];
        }
        set
        {
        }
    }
    public override void AlignCheck(Vector3 worldPosition)
    {
        // Segments are rebuilt first because the wall check is handed alignSegments.
        BuildSegments(false);
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, 0.5f);
    }

    /// <summary>
    /// Valid only if the base check passes and the bounds lie in a room. A mark that passes the
    /// base check but is in no room shows a warning that a door or door opening is not closed, and
    /// returns false.
    /// </summary>
    public override bool IsAvailable()
    {
        var isOk = false;
        if (base.IsAvailable())
        {
            var roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
            if (!string.IsNullOrEmpty(roomId))
            {
                isOk = true;
            }
            if(!isOk){
                    UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return isOk;
    }

	public override void AlignAvailable()
	{
		// Bounds and margins are recomputed before the room lookup. AlignId is set only while
		// still empty, so an existing room binding is kept.
		boundComponent.CalculateBounds();
		CalculateMargin();
        if(string.IsNullOrEmpty(AlignId))
        {
            var roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
            if(!string.IsNullOrEmpty(roomId))
            {
                AlignId = roomId;
            }
        }
		alignSegments = null;
	}

    public override string[] EditParams
    {
        get
        {
            return Config3D.FLOOR_MARK_PARAMS;
        }
    }
    public override int[] EditParamsValue
    {
        get
        {
            return new[]{
			    marginCtrl.margins[0].distance.Round2Int(),
                marginCtrl.margins[1].distance.Round2Int(),
			    boundComponent.Size.y.Round2Int(),
                boundComponent.Size.x.Round2Int()
			};
        }
        set
        {

        }
    }

    public override bool ApplyEdit(int[] value)
    {
        // An undo command is recorded only when the base edit reports a change, so input that
        // changes nothing leaves the history untouched.
        var isModified = base.ApplyEdit(value);
		if(isModified){
			Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
		}
        return isModified;
    }

    /// <summary>
    /// Moves the mark opposite each margin's direction: v1 along margin 0 by hOffset, v2 along
    /// margin 1 by vOffset. Each margin's start point moves by the whole shift v3, while its end
    /// point moves only by the other margin's part. Example: hOffset 10 and vOffset 0 moves margin
    /// 1 entirely by v1, but margin 0 only at its start, so its distance changes and CalDistance
    /// picks that up.
    /// </summary>
    public void Offset(float hOffset, float vOffset)
    {
        var v1 = -marginCtrl.margins[0].direction * hOffset;
        var v2 = -marginCtrl.margins[1].direction * vOffset;

        var v3 = v1 + v2;

        marginCtrl.margins[1].from = marginCtrl.margins[1].from + v3;
        marginCtrl.margins[1].to = marginCtrl.margins[1].to + v1;
        marginCtrl.margins[1].CalDistance();

        marginCtrl.margins[0].from = marginCtrl.margins[0].from + v3;
        marginCtrl.margins[0].to = marginCtrl.margins[0].to + v2;
        marginCtrl.margins[0].CalDistance();

        // The model moves by the combined vector before margins are rendered again on the prefab.
        Offset(v3);

        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.Refresh();
    }

    public void OffsetHMargin(float offset)
    {
        Offset(offset, 0);
    }

    public void OffsetVMargin(float offset)
    {
        Offset(0, offset);
    }

    public void OffsetHeight(float offset)
    {
        SetScaleOffset(new Vector3(0, offset, 0));
    }

    /// <summary>
    /// Diameter grows x and z equally, so an offset of 4 becomes (4, 0, 4); height changes only y
    /// and leaves the center in place.
    /// </summary>
    public void OffsetDiameter(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, offset));
    }
    public void SetScaleOffset(Vector3 scaleOffset)
    {
        // The center moves by half the growth, against the margin directions, with z paired with
        // margin 0 and x with margin 1. For example, z growth 10 shifts the center 5 against
        // margin 0.
        var v = -(marginCtrl.margins[0].direction * scaleOffset.z + marginCtrl.margins[1].direction * scaleOffset.x);
        boundComponent.Center = boundComponent.Center + v * 0.5f;
        boundComponent.Size = boundComponent.Size + scaleOffset;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();

        boundComponentView.Refresh();
        CalculateMargin();
    }

    bool Transboundary(BoundComponent bCom)
    {
        var isOk = ComponentAlignHelper.FurnitureInRoom(bCom);
        if (string.IsNullOrEmpty(isOk))
        {
            UIPage.ShowPage<DebugShow>("无法超出户型墙体");
            return true;
        }
        return false;
    }

    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Margin lines are tinted black at alpha 87 of 255 before being shown or hidden.
            marginCtrl.SetColor(new Color32(0, 0, 0, 87));
            marginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin()
    {
        // Margins are measured from the current bounds and the model is recentred. Render updates
        // are skipped while there is no view or prefab yet.
        marginCtrl.CalculateMargin(boundComponent);
        boundComponent.CenterOffset();
        if (boundComponentView != null && boundComponentView.prefab)
        {
            marginCtrl.SetMarginsRender(boundComponentView.prefab);
        }
    }

    public void Update3D(bool isShow)
    {
        boundComponentView.Update3D(isShow);
        // Margins are rendered again after the view's 3D switch, on whatever prefab the view then
        // holds.
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }
}
