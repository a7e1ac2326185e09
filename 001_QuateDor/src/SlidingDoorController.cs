/*
 * Controller for a sliding door. It uses the shared door parameter list, builds its view once, and
 * selects and outlines with the component's own bounds. It ignores select toggles and refreshes
 * the view after the base class applies a width change.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// 推拉门
/// </summary>
public class SlidingDoorController : DoorBaseController
{
    public SlidingDoorController() { }

    public override string[] EditParams
    {
        get
        {
            return Config3D.DOOR_BASE_PARAMS;
        }
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new SlidingDoorView(boundComponent);
        }
    }

    protected override BoundComponent SelectShowBound()
    {
        return boundComponent;
    }

    public override void SelectFunc(bool isShow)
    {
    }

    public override Vector3[] SelectArea
    {
        get
        {
            return boundComponent.bounds;
        }
        set
        {
        }
    }

    public override void OffsetWidth(float ticknessOffset)
    {
        base.OffsetWidth(ticknessOffset);
        boundComponentView.Refresh();
    }
}
