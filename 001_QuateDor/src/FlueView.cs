/*
 * A PillarBaseView subclass that enables and creates its icon on construction and inherits
 * everything else.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class FlueView : PillarBaseView
{
    public FlueView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
