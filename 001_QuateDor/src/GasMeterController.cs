/*
 * Wall-mounted gas meter controller. InitView builds the GasMeterView once. Floor-distance offsets
 * update the model, then its view and margin rendering. The edit values list size x, margin 0,
 * size z, size y and floor distance.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class GasMeterController : WallMarkController
{
	public GasMeterController()
		: base()
	{
	}
	public override void InitView()
	{
		if (boundComponentView == null)
		{
			boundComponentView = new GasMeterView(boundComponent as GasMeter);
		}
	}
	public GasMeter GasMeter
	{
		get
		{
			return boundComponent as GasMeter;
		}
	}
	public override void OffsetDistance2Floor(float Offset)
	{
		// The offset is relative: 10 adds 10 to the current floor distance.
		GasMeter.Distance2Floor += Offset;
		GasMeter.CenterOffset();
		boundComponentView.Refresh();
		marginCtrl.SetMarginsRender(boundComponentView.prefab);
		boundComponentView.TempSetTarget();
	}
	public override int[] EditParamsValue
	{
		get
		{
			return new[]{
			    boundComponent.Size.x.Round2Int(),
			    marginCtrl.margins[0].distance.Round2Int(),
			    boundComponent.Size.z.Round2Int(),
				boundComponent.Size.y.Round2Int(),
			    GasMeter.Distance2Floor.Round2Int()
			};
		}
		set
		{

		}
	}
}
