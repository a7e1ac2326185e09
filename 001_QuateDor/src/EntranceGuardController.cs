/*
 * Binds an EntranceGuard model to its view on top of wall-mark behaviour. The view is created
 * once, on demand. A height change updates the model first, then the view and the margin
 * rendering. The edit panel reads size, margin and floor distance from here.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class EntranceGuardController : WallMarkController
{
	public EntranceGuardController()
		: base()
	{

	}
	public override void InitView()
	{
		if (boundComponentView == null)
		{
			boundComponentView = new EntranceGuardView(boundComponent as EntranceGuard);
		}
	}
	public EntranceGuard EntranceGuard
	{
		get
		{
			return boundComponent as EntranceGuard;
		}
	}
	/// <summary>
	/// The offset is relative, so 10 adds 10 to the current floor distance. The model recentres
	/// before the view redraws, and margins are rendered again on the refreshed prefab.
	/// </summary>
	public override void OffsetDistance2Floor(float Offset)
	{
		EntranceGuard.Distance2Floor += Offset;
		EntranceGuard.CenterOffset();
		boundComponentView.Refresh();
		marginCtrl.SetMarginsRender(boundComponentView.prefab);
		boundComponentView.TempSetTarget();

	}
	public override int[] EditParamsValue
	{
		get
		{
			// Order is size x, the first margin's distance, size z, size y, then floor distance,
			// each rounded to an int.
			return new[]{
			    boundComponent.Size.x.Round2Int(),
			    marginCtrl.margins[0].distance.Round2Int(),
			    boundComponent.Size.z.Round2Int(),
				boundComponent.Size.y.Round2Int(),
			    EntranceGuard.Distance2Floor.Round2Int()
			};
		}
		set
		{

		}
	}
}
