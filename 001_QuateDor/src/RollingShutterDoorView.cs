/*
 * Rolling shutter door view. Draw2D sets the icon's position to the component centre at height 0
 * and its axis and size from the component, and rebuilds the inherited quad mesh from the bounds.
 * It aligns the 3D prefab the same way.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class RollingShutterDoorView:DoorAndWindowView
{
    public RollingShutterDoorView(BoundComponent boundComponent):base(boundComponent)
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

            // The quad mesh is refreshed only while the icon exists.
            MeshHelper.SetQuadMesh(ref mesh, boundComponent.bounds);
        }
        if (null != prefab)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
