/*
 * A door view that inherits DoorBaseView drawing and only switches its icon on at construction.
 */
using UnityEngine;

/// <summary>
/// 进户门
/// </summary>
public class MotherGateDoorView : DoorBaseView
{
    public MotherGateDoorView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
