/*
 * Displays a pass-through opening from its bound component. It places the icon at the floor-level
 * center, rebuilds the quad mesh from the component bounds, and aligns the prefab with the
 * component's center, axis and size.
 */
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse.Models;


/// <summary>
/// 通行窗 继承 窗户
/// </summary>
public class PassDoorView : DoorAndWindowView
{
    public PassDoorView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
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
            // The icon is flattened to y = 0 without any wall offset, and the mesh is rebuilt only
            // when an icon exists.
            Vector3 centerPoint = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.position = centerPoint;
            componentIcon.transform.right = boundComponent.Axis;
            componentIcon.transform.localScale = boundComponent.Size;
            MeshHelper.SetQuadMesh(ref mesh, boundComponent.bounds);
        }
        if (prefab != null)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
