/*
 * Controller for a rolling shutter door. It uses the shared door parameter list, builds its view
 * once, and selects and outlines with the component's own bounds. It does nothing on select and
 * refreshes the view after each width change made by the base class.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// 卷帘门
/// </summary>
public class RollingShutterDoorController : DoorBaseController
{
    public RollingShutterDoorController() { }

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
            boundComponentView = new RollingShutterDoorView(boundComponent);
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
