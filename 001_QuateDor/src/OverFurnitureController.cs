/*
 * Furniture whose height follows whatever lies beneath it. UpdateHitPointY casts a ray downward
 * and sets the center's y to the hit point. It runs as the view's UpdateEnd callback and after
 * each 3D drag step and drag end. The 2D drag overrides only call the base.
 */
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;

public class OverFurnitureController : FurnitureController
{
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new OverFurnitureView(boundComponent as Furniture);
            (boundComponentView as OverFurnitureView).UpdateEnd = UpdateHitPointY;
        }
    }


    public void UpdateHitPointY()
    {
        float height = 0.01f;
        // The ray starts 10 units above the center, points against the prefab's up and reaches 200
        // units; without a hit the height is 0.01.
        Ray ray = new Ray(this.BoundComponent.Center + new Vector3(0, 10, 0), -Prefab().up);


        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 200, 512))
        {
            height = hit.point.y;
        }

        boundComponent.Center = new Vector3(boundComponent.Center.x, height, boundComponent.Center.z);

        Draw2D();

    }

    public override void BeginDrag2D()
    {
        base.BeginDrag2D();
    }

    public override void Draging2D()
    {
        base.Draging2D();
    }

    public override void EndDrag2D()
    {
        base.EndDrag2D();
    }

    public override void BeginDrag3D()
    {
        base.BeginDrag3D();

    }

    public override void Draging3D()
    {
        base.Draging3D();

        UpdateHitPointY();
    }

    public override void EndDrag3D()
    {
        base.EndDrag3D();
        UpdateHitPointY();
    }
}
