/*
 * Controls a sliding window component. Its slidingWindow property casts the bound component, and
 * InitView creates the window's view only once. EditParamsValue reports five rounded integers:
 * absolute width (x), the first margin's distance, absolute depth (z), absolute height (y), and
 * the distance to the floor. The offset methods change the model directly. A floor offset also
 * re-centres the window and refreshes the view.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;
using DG.Tweening;

public class SlidingWindowController : DoorAndWindowController, IOffsetDistance2Floor, IOffsetTableBorad
{
    public SlidingWindow slidingWindow
    {
        get
        {
            // Null when the bound component is not a SlidingWindow.
            return boundComponent as SlidingWindow;
        }
    }

    public SlidingWindowController() { }

    private Vector3[] drawBound;
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new SlidingWindowView(slidingWindow);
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
            return
                new int[]{
                    boundComponent.Size.x.Abs().Round2Int(),
                    MarginCtrl.margins[0].distance.Round2Int(),
                    boundComponent.Size.z.Abs().Round2Int(),
                    boundComponent.Size.y.Abs().Round2Int(),
                    slidingWindow.Distance2Floor.Round2Int()
                };
        }

        set
        {
        }
    }

    public void OffsetDistance2Floor(float offset)
    {
        slidingWindow.Distance2Floor += offset;
        // The window is re-centred before the refresh, so the view is redrawn with the new height
        // above the floor.
        slidingWindow.CenterOffset();
        boundComponentView.Refresh();
    }

    public void OffsetTableBorad(float offset)
    {
        // Only the model value changes here; unlike the floor offset, no view refresh follows.
        slidingWindow.TableBorad += offset;
    }
}
