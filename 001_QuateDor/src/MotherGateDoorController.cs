/*
 * Controller for a mother-gate door that creates its MotherGateDoorView on first InitView and
 * reuses the shared door parameter list. After each width or position offset is applied by the
 * base class, it refreshes the view, so InitView must have run before either offset is called.
 */
using UnityEngine;

public class MotherGateDoorController : DoorBaseController
{
    public MotherGateDoorController()
    {
    }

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
            boundComponentView = new MotherGateDoorView(boundComponent);
        }
    }

    public override void OffsetWidth(float ticknessOffset)
    {
        base.OffsetWidth(ticknessOffset);
        boundComponentView.Refresh();
    }

    public override void Offset(Vector3 move)
    {
        base.Offset(move);
        boundComponentView.Refresh();
    }
}
