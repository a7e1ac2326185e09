/*
 * Controls a Floor component placed like a pillar. It creates the floor view lazily and exposes
 * the floor-specific edit parameters and values. Every move, resize or height change is followed
 * by a view refresh, so the prefab tracks the model. Length and width edits become one-axis scale
 * offsets routed through SetScaleOffset.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

public class FloorController : PillarBaseController, IOffsetDistance2Floor
{
    public FloorController() : base()
    {

	}
    public override void InitView()
	{
		if(boundComponentView == null)
		{
			boundComponentView = new FloorView(boundComponent as Floor);
		}
	}
	public Floor Floor
	{
		get
		{
			return boundComponent as Floor;
		}
	}
    public virtual void OffsetDistance2Floor(float Offset)
	{
		// The stored floor distance grows by the offset and the model recentres. The view is then
		// refreshed before margins are drawn against its prefab.
		Floor.Distance2Floor += Offset;
		Floor.CenterOffset();
		boundComponentView.Refresh();
		marginCtrl.SetMarginsRender(boundComponentView.prefab);
		boundComponentView.TempSetTarget();
	}
    public override string[] EditParams
    {
        get
        {
            return Config3D.FLOOR_PARAMS;
        }
    }
	public override int[] EditParamsValue
	{
		get
		{
			// Both margin distances come first, then size y, x and z, then the floor distance,
			// each rounded.
			return new[]{
			    marginCtrl.margins[0].distance.Round2Int(),
                marginCtrl.margins[1].distance.Round2Int(),
			    boundComponent.Size.y.Round2Int(),
                boundComponent.Size.x.Round2Int(),
                boundComponent.Size.z.Round2Int(),
				Floor.Distance2Floor.Round2Int()
			};
		}
		set
		{

		}
	}
    public override void SetScaleOffset(Vector3 scaleOffset)
    {
        base.SetScaleOffset(scaleOffset);
        boundComponentView.Refresh();
    }
    public override void Offset(Vector3 move)
    {
        base.Offset(move);
        boundComponentView.Refresh();
    }

    /// <summary>
    /// Length maps to the x axis, so an offset of 20 becomes a scale offset of (20, 0, 0).
    /// </summary>
    public override void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    public override void OffsetWidth(float offset)
    {
       // Width maps to the z axis, so an offset of 20 becomes (0, 0, 20).
       SetScaleOffset(new Vector3(0, 0, offset));
    }
}
