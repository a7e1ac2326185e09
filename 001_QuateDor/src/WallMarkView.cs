/*
 * Places wall-mounted markers so their 2D icon sits against the face of the aligned wall and faces
 * the right way. Draw2D projects the component centre onto the wall's centre line and pushes the
 * icon out by half the icon depth plus half the wall thickness toward the component's side. For
 * common walls it turns the icon along or against the wall direction according to
 * IsAlignWallRight. The prefab keeps the component's own transform but has its axis reversed when
 * IsAlignWallRight is false.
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
using Dest.Math;

public class WallMarkView : BoundComponentView
{
    public WallMarkView(BoundComponent boundComponent) : base(boundComponent)
    {
        this.isShowIcon = true;
        if (this.isShowIcon)
        {
            InitImage();
        }
    }

    private BoundComponentController GetBoundComponentController
    {
        // Null when the house manager has no controller for this component, or when that
        // controller is not a BoundComponentController.
        get
        {
            BoundComponentController ccr = null;
            if (HouseDriver.Instance.HMgr.ComponentControllers.ContainsKey(boundComponent as HouseComponent))
            {
                ccr = HouseDriver.Instance.HMgr.ComponentControllers[boundComponent as HouseComponent] as BoundComponentController;
            }
            return ccr;
        }
    }

    public override void Draw2D()
    {
        if (null != componentIcon)
        {
            Vector3 center = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.right = boundComponent.Axis;
            var wall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
            if (wall != null)
            {
                // Example: a wall from (0,0,0) to (4,0,0) with thickness 0.2, icon depth 0.1 and
                // centre (1,0,0.5) projects to (1,0,0). The direction is (0,0,1), and the icon
                // goes to (1,0,0.15). A centre lying exactly on the wall line gives a zero
                // direction, so the icon stays on the line.
                var pro = new Line3(MathHelper.GetCenterPoint(wall.V1.P, wall.V2.P), wall.GetDirection()).Project(center);
                var onWallCenter = pro;
                var itor = (center - onWallCenter).normalized;
                center = pro + (GetIconComponent.Size.z + wall.Tickness) * 0.5f * itor;

                if (HouseHelper.CommonWall(wall))
                {
                    if (IsAlignWallRight())
                    {
                        componentIcon.transform.right = wall.GetDirection();
                    }
                    else
                    {
                        componentIcon.transform.right = -wall.GetDirection();
                    }
                }
            }

            // Without an aligned wall on the current level, the icon stays at the flattened
            // component centre with the component axis.
            componentIcon.transform.position = center;

            componentIcon.transform.localScale = boundComponent.Size;
        }

        if (null != prefab)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;

            // The prefab's axis is reversed when the component lies on the wall's other side.
            if (!IsAlignWallRight())
            {
                prefab.transform.right = -boundComponent.Axis;
            }
        }
    }

    public override void TempSetTarget()
    {
        // Resets the local rotation of the first child under the LineRenderer found below
        // Property/Margin1; without a prefab nothing happens.
        if (prefab)
        {
            LineRenderer[] currentMargins = new LineRenderer[1];
            currentMargins[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            Transform sizeTxt = currentMargins[0].transform.GetChild(0);
            sizeTxt.localRotation = Quaternion.identity;
        }
    }


    /// <summary>
    /// Defaults to true. Only a non-empty AlignId naming a common wall on the current level, with a
    /// registered wall controller and a projected point other than the origin, can give false. The
    /// y of the cross product of wall direction and offset picks the side: direction (1,0,0) and
    /// offset (0,0,1) give (0,-1,0), so false.
    /// </summary>
    private bool IsAlignWallRight()
    {
        var alignWallCenter = Vector3.zero;
        bool alignWallRight = true;
        if (!string.IsNullOrEmpty(boundComponent.AlignId))
        {
            WallBase alignWall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
            if (alignWall != null && HouseHelper.CommonWall(alignWall))
            {
                alignWallCenter = MathHelper.ProjectPointOnLineSegment(alignWall.V1.P, alignWall.V2.P, boundComponent.Center);
                // A projection that lands exactly on the world origin is treated as no projection
                // and keeps the default.
                if (alignWallCenter != Vector3.zero && HouseDriver.Instance.WMgr.Controllers.ContainsKey(boundComponent.AlignId))
                {
                    Vector3 wallSegment = boundComponent.Center - alignWallCenter;
                    Vector3 dir = (alignWall.V2.P - alignWall.V1.P).normalized;
                    Vector3 cross = Vector3.Cross(dir, wallSegment.normalized);
                    if (cross.y < 0)
                    {
                        alignWallRight = false;
                    }
                    else
                    {
                        alignWallRight = true;
                    }
                }
            }
        }
        return alignWallRight;
    }
}
