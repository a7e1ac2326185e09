/*
 * Controller for a floor-mounted water inlet; it only supplies its view, created on the first
 * InitView, and inherits all other behaviour.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;

/// <summary>
/// 给水口
/// </summary>
public class UpperWaterInletController : FloorMarkController
{
    public UpperWaterInletController() { }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new UpperWaterInletView(boundComponent as UpperWaterInlet);
        }
    }
}
