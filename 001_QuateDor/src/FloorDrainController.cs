/*
 * Square landmark controller for floor drains that only differs by creating a FloorDrainView once,
 * on first InitView.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class FloorDrainController : SquareLandMarkController
{

    public FloorDrainController()
        : base()
    {
    }
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new FloorDrainView(boundComponent as FloorDrain);
        }
    }
}
