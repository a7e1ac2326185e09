/*
 * Works out the two margin segments, one per side along a wall, for a component that sits on a
 * wall, and writes them into the inherited margins array. HouseHelper.GetConnectVertex first
 * reports the wall span the component is connected to. If no span comes back, the margins are
 * either zero-length placeholders or are measured against the wall named by AlignId. Otherwise,
 * the edge midpoints are projected onto the registered controller's align segment and measured to
 * the span ends. Railings keep the V1 side in margins[0]; for other types the shorter side is
 * moved into margins[0].
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using QuateDor.ZHouse.Helper;

public class MarginWallController : MarginController
{
    public MarginWallController(Vector2 showParam) : base(showParam)
    { 
        
    }

    public override void CalculateMargin(BoundComponent boundComponent)
    {
        if (boundComponent == null)
        {
            return;
        }
        this.boundComponent = boundComponent;
        // Both vertices start at the sentinel; when both still equal it after the call (within
        // epsilon), no connected span was found and the aligned-wall path below is used.
        Vector3 v1 = Config3D.UnInitVector3, v2 = Config3D.UnInitVector3;
        HouseHelper.GetConnectVertex(boundComponent, out v1, out v2);
        if (v1.EqualsWithEpsilonLower(Config3D.UnInitVector3) && v2.EqualsWithEpsilonLower(Config3D.UnInitVector3))
        {
            // With no wall to measure against, zero-length margins pointing left and right keep
            // margins[0] and margins[1] non-null for callers that read them.
            if (string.IsNullOrEmpty(boundComponent.AlignId))
            {
                margins[0] = new Margin(Vector3.zero, Vector3.zero, Vector3.left);
                margins[1] = new Margin(Vector3.zero, Vector3.zero, Vector3.right);
            }
            else
            {
                var wall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
                if (wall != null)
                {
                    // The component center is projected onto the wall's centre segment in 2D and
                    // lifted back with ToVector3(0), giving its foot point on the wall axis.
                    var seg = new Dest.Math.Segment2(wall.V1.P.ToVector2(), wall.V2.P.ToVector2());
                    var point = seg.Project(boundComponent.Center.ToVector2());
                    var pointV3 = point.ToVector3(0);
                    Vector3 direction = wall.GetDirection();
                    Vector3 center = boundComponent.Center;
                    center.y = 0;
                    // p1 and p2 are the component's two ends along the wall at y = 0, half of
                    // |Size.x| either side of the center; Abs is used because sizes may be
                    // negative.
                    Vector3 p1 = center - direction * boundComponent.Size.x.Abs() * 0.5f;
                    Vector3 p2 = center + direction * boundComponent.Size.x.Abs() * 0.5f;

                    // The wall ends are pulled inward by half the wall thickness, and each
                    // margin's length is the distance left after removing half the component
                    // width. Example: d1 = 200 and |Size.x| = 120 give a margin 140 long, starting
                    // at p1 and running along -direction.
                    var d1 = Vector3.Distance(pointV3, wall.V1.P + direction * wall.Tickness * 0.5f);
                    margins[0] = new Margin(p1, p1 - direction * (d1 - boundComponent.Size.x.Abs() * 0.5f), -direction);

                    var d2 = Vector3.Distance(pointV3, wall.V2.P - direction * wall.Tickness * 0.5f);
                    margins[1] = new Margin(p2, p2 + direction * (d2 - boundComponent.Size.x.Abs() * 0.5f), direction);
                    if (boundComponent.Type == ComponentEnum.Railing)
                    {
                        return;
                    }
                    // When the V2 end is nearer (d1 > d2), the margins are swapped, so margins[0]
                    // holds the shorter side.
                    if (d1 > d2)
                    {
                        var tempMargin = margins[1];
                        margins[1] = margins[0];
                        margins[0] = tempMargin;
                    }
                } 
            }
        }
        else
        {
            // Connected case: the margins are measured to the span vertices v1 and v2 returned
            // above.
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);

            if (wall != null)
            {
                // These are the midpoints of two opposite edges of the bound quad, so bounds must
                // hold at least four corners.
                var p1 = (boundComponent.bounds[0] + boundComponent.bounds[3]);
                var p2 = (boundComponent.bounds[1] + boundComponent.bounds[2]);
                p1 *= 0.5f;
                p2 *= 0.5f;
                // A component with no registered controller gets zero-length placeholder margins
                // and stops here.
                if (!Singleton<HouseDriver>.Instance.HMgr.Controllers.ContainsKey(boundComponent.Id))
                {
                    margins[0] = new Margin(Vector3.zero, Vector3.zero, Vector3.left);
                    margins[1] = new Margin(Vector3.zero, Vector3.zero, Vector3.right);
                    return;
                }
                    BoundComponentController controller = null;
                    CurveWallController controllerC = null;
                    // Type None is read as a curve wall controller; any other type is read as a
                    // bound component controller.
                    if (boundComponent.Type == ComponentEnum.None)
                    {
                        controllerC = Singleton<HouseDriver>.Instance.HMgr.Controllers[boundComponent.Id] as CurveWallController;
                    }
                    else
                    {
                        controller = Singleton<HouseDriver>.Instance.HMgr.Controllers[boundComponent.Id] as BoundComponentController;
                    }
                    Dest.Math.Segment3 seg;
                    seg = new Dest.Math.Segment3();
                    if (controller != null)
                    {
                        // An align pair that is all zero counts as unset, and the connected span
                        // v1–v2 is used instead.
                        if (controller.alignV1 != Vector3.zero || controller.alignV2 != Vector3.zero)
                        {
                            seg = new Dest.Math.Segment3(controller.alignV1, controller.alignV2);
                        }
                        else
                        {
                            seg = new Dest.Math.Segment3(v1, v2);
                        }
                    }
                    else if (controllerC != null)
                    {
                        if (controllerC.alignV1 != Vector3.zero || controllerC.alignV2 != Vector3.zero)
                        {
                            seg = new Dest.Math.Segment3(controllerC.alignV1, controllerC.alignV2);
                        }
                        else
                        {
                            seg = new Dest.Math.Segment3(v1, v2);
                        }
                    }
                // Both edge midpoints are snapped onto the chosen segment; margins then run from
                // them to v1 along -Axis and to v2 along +Axis.
                p1 = seg.Project(p1);
                p2 = seg.Project(p2);
                var d1 = Vector3.Distance(p1, v1);
                margins[0] = new Margin(p1, v1, -boundComponent.Axis);
                var d2 = Vector3.Distance(p2, v2);
                margins[1] = new Margin(p2, v2, boundComponent.Axis);
                if (boundComponent.Type == ComponentEnum.Railing)
                {
                    return;
                }
                // Same swap rule as above: for non-railings, the nearer end ends up in margins[0].
                if (d1 > d2)
                {
                    var tempMargin = margins[1];
                    margins[1] = margins[0];
                    margins[0] = tempMargin;
                }
            }
        }
    }
}
