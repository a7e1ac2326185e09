/*
 * A door view that only switches its icon on at construction and otherwise inherits all drawing
 * from DoorBaseView.
 */
using UnityEngine;

public class DoubleOpenDoorView : DoorBaseView
{
    public DoubleOpenDoorView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
