/*
 * Controller for a radiator mounted on a wall. It creates a RadiatorView on first InitView and
 * exposes the component cast as Radiator, which is null for other types. Changing the floor
 * distance re-offsets the center, then redraws the view and margins.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class RadiatorController : WallMarkController
{
    public RadiatorController()
        : base()
    {
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new RadiatorView(boundComponent as Radiator);
        }
    }
    public Radiator Radiator
    {
        get
        {
            return boundComponent as Radiator;
        }
    }

    public override void OffsetDistance2Floor(float Offset)
    {
        Radiator.Distance2Floor += Offset;
        Radiator.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public override int[] EditParamsValue
    {
        get
        {
            // Values are listed in this order: x, margin 0, z, y, floor distance; values assigned
            // through the setter are ignored.
            return new int[] { boundComponent.Size.x.Round2Int(), marginCtrl.margins[0].distance.Round2Int(), boundComponent.Size.z.Round2Int(), boundComponent.Size.y.Round2Int(), Radiator.Distance2Floor.Round2Int() };
        }
        set
        {
           
        }
    }
}
