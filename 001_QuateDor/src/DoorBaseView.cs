/*
 * Positions a component's 2D plan icon and its 3D prefab from the bound component's center, axis
 * and size, and is the base for door-type views. When the component is aligned to a wall on the
 * current level, Draw2D shifts the icon sideways so it sits against the wall face. The icon's quad
 * mesh is then rebuilt from the component bounds. The constructor turns the icon on and builds it
 * with InitImage.
 */
using Dest.Math;
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class DoorBaseView : DoorAndWindowView
{
    private const float side_limit = 0.1f;

    private const float upBound_with = 0.05f;
    private const int CurvePointsCount = 15;

    public DoorBaseView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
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
            Vector3 centerPoint = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            // The icon's reference point is the midpoint of corners 2 and 3 of the icon bounds,
            // and this is what gets measured against the wall.
            Vector3 componentIconCenter = (GetComponentIconBounds[2] + GetComponentIconBounds[3]) * 0.5f;
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
            if (wall != null)//如果挂载在墙上
            {
                // The wall centerline runs through the midpoint of its two vertices along the wall
                // direction.
                Line3 lineInDraw = new Line3(MathHelper.GetCenterPoint(wall.V1.P, wall.V2.P), wall.GetDirection());
                Vector3 top = lineInDraw.Project(componentIconCenter);
                // This is the component axis turned 90° in the floor plane: (x, z) becomes (-z,
                // x).
                Vector3 axis = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                // This is how far the icon reaches past the wall face. For example, thickness 0.24
                // and a centerline distance of 0.40 give 0.28. Distance is unsigned, so the shift
                // always goes along +axis.
                float icondistanceTo = Vector3.Distance(top, componentIconCenter) - wall.Tickness * 0.5f;  //此计算的距离是投影注射计算， 由于家具两侧计算的偏移量，导致家具相对于墙是突出的。
                centerPoint += icondistanceTo * axis;

                //sx16590 半开窗缩放X大于墙体厚度时会天空出位置
                if (boundComponent.Size.z < 0)
                {
                    // A negative Size.z pulls the icon back along the axis by the amount its
                    // absolute depth exceeds the wall thickness.
                    centerPoint -= (GetIconComponent.Size.z.Abs() - wall.Tickness) * axis;
                }
            }


            // The icon stays at y = 0, while the prefab below takes the full 3D center.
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
