/*
 * Floor-mark controller for a down water inlet; it creates its view once, casting the component to
 * DownWaterInlet.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class DownWaterInletController : FloorMarkController
{
    public DownWaterInletController()
    {
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new DownWaterInletView(boundComponent as DownWaterInlet);
        } 
    }
}
