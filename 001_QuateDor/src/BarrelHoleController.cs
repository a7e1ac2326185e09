/*
 * Creates a BarrelHoleView for the bound component on the first InitView call and leaves all other
 * behaviour to FloorMarkController.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using Dest.Math;

public class BarrelHoleController : FloorMarkController {

    public override void InitView() {
        if (boundComponentView == null) {
            boundComponentView = new BarrelHoleView(boundComponent as BarrelHole);
        }
    }
}
