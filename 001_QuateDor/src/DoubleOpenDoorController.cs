/*
 * Double-open door controller: it creates its own view and refreshes that view again after
 * thickness changes and offsets, on top of the base work, which already refreshes the data.
 */
using Dest.Math;
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Models;

/// <summary>
/// 双开门控制器
/// </summary>
public class DoubleOpenDoorController : DoorBaseController
{
    public DoubleOpenDoorController()
    {
    }

    public override string[] EditParams
    {
        get { return Config3D.DOOR_BASE_PARAMS; }
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new DoubleOpenDoorView(boundComponent);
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
