/*
 * Controls a floor-standing window as a door-and-window component. It creates its view lazily and
 * supplies the base window edit parameters. The height above floor and the table board value are
 * adjusted by relative offsets.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Helper;

using QuateDor.ZHouse.Models.Interface;

public class FloorWindowController : DoorAndWindowController, IOffsetDistance2Floor, IOffsetTableBorad
{
    Vector3[] drawBound;

	public FloorWindowController():base()
	{
	}
	public FloorWindow floorWindow
	{
		get
		{
			return boundComponent as FloorWindow;
		}
	}
	public override void InitView()
	{
		if(boundComponentView == null)
		{
			boundComponentView = new FloorWindowView(floorWindow);
		}
	}
    public override string[] EditParams
    {
        get
        {
            return Config3D.WINDOW_BASE_PARAMS;
        }
    }
	public override int[] EditParamsValue
	{
		get
		{
			// Size components pass through Abs before rounding, so a negative size still reports a
			// positive value.
			return new[]{
			    boundComponent.Size.x.Abs().Round2Int(),
                MarginCtrl.margins[0].distance.Round2Int(),
			    boundComponent.Size.z.Abs().Round2Int(),
				boundComponent.Size.y.Abs().Round2Int(),
			    floorWindow.Distance2Floor.Round2Int()
			};
		}
		set
		{

		}
	}

	public void OffsetDistance2Floor(float offset)
	{
		// The floor distance change is followed by a recentre and a view refresh; margins are not
		// rendered again here.
		floorWindow.Distance2Floor += offset;
		floorWindow.CenterOffset();
		boundComponentView.Refresh();
	}

	public void OffsetTableBorad(float offset)
	{
		// Only the model value changes; no recentre or view refresh follows.
		floorWindow.TableBorad += offset;
	}
}
