/*
 * Creates a BarePipeView for the bound BarePipe, a floor mark, the first time its view is
 * initialised.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

public class BarePipeController : FloorMarkController
{

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new BarePipeView(this.boundComponent as BarePipe);
        }
    }
}
