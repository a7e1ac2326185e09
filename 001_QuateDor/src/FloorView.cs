/*
 * A PillarBaseView subclass whose constructor only turns the icon on and builds it.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;


public class FloorView : PillarBaseView
{
    public FloorView(BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
