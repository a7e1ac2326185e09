/*
 * Controller for a wall switch. It builds its view once, exposes the bound component as a Switch,
 * and reports size x, first margin, size z, size y and height above floor as rounded ints.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 开关
/// </summary>
public class SwitchController : WallMarkController
{
    public SwitchController() { }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new SwitchView(boundComponent as Switch);
        }
    }

    public Switch Switch
    {
        get
        {
            return boundComponent as Switch;
        }
    }

    /// <summary>
    /// The steps run in order: model first, then recenter, view refresh, margin redraw from the
    /// refreshed prefab, and TempSetTarget. The bound component must be a Switch, since the cast
    /// property otherwise yields null.
    /// </summary>
    public override void OffsetDistance2Floor(float Offset)
    {
        Switch.Distance2Floor += Offset;
        Switch.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public override int[] EditParamsValue
    {
        get
        {
            return
        new int[] {
                    boundComponent.Size.x.Round2Int(),
                    marginCtrl.margins[0].distance.Round2Int(),
                    boundComponent.Size.z.Round2Int(),
                    boundComponent.Size.y.Round2Int(),
                    Switch.Distance2Floor.Round2Int()
                   };
        }
        set
        {
        }
    }
}
