/*
 * Creates an AirConditionerView for the bound AirConditioner the first time the view is
 * initialised.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class AirConditionerController : SquareLandMarkController
{
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new AirConditionerView(boundComponent as AirConditioner);
        }
    }
}
