/*
 * Upper water inlet view. The constructor enables the icon image, and Draw2D puts the icon at the
 * component centre flattened to height 0 with the component's axis and size. The 3D prefab, when
 * present, receives the same centre, axis and size.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Core;
using UnityEngine.UI;
using QuateDor.ZHouse.Utils;
using DG.Tweening;
using SVGImporter;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse;

public class UpperWaterInletView :BoundComponentView
{
    public UpperWaterInletView(BoundComponent boundComponent):base(boundComponent)
    {
        isShowIcon=true;
        if (isShowIcon)
        {
            InitImage();
        }
    }


    public override void Draw2D()
    {
        if (null != componentIcon)
        {
            Vector3 center = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.position = center;
            componentIcon.transform.right = boundComponent.Axis;
            componentIcon.transform.localScale = boundComponent.Size;
        }
        if (null != prefab)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
