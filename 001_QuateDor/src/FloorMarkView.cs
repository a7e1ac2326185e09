/*
 * Shows a floor component as an icon and a 3D prefab, both tracking the bound component's center,
 * axis and size.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class FloorMarkView : BoundComponentView
{
    public FloorMarkView(BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }

    public override void Draw2D()
    {
        if (componentIcon != null)
        {
            // Only the icon is lowered to y = 0. The prefab uses the unmodified center, and no
            // quad mesh is updated.
            Vector3 centerPoint = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.position = centerPoint;
            componentIcon.transform.right = boundComponent.Axis;
            componentIcon.transform.localScale = boundComponent.Size;
        }
        if (prefab != null)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }

}
