/*
 * Computes a component's distances to the walls of the room that contains it. CalculateMargin
 * first picks the working bounds; in plan layout this is a clone sized to the component's
 * axis-aligned bounds. It then looks up the room polygon and calls GetPoint for each direction the
 * current view mode needs. GetPoint casts rays both ways from the component centre to the room
 * outline, may shorten a ray to the nearest other margin component, and keeps one side as the
 * margin. A component outside any room gets four zero-length margins.
 */
using System.Collections.Generic;
using Dest.Math;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using UnityEngine;

public class MarginRoomController : MarginController {

    public MarginRoomController(Vector2 showParam):base(showParam) {
        
    }
    #region 计算构件相对于所在房间的Margin，尺寸线
    /// <summary>
    /// A null component leaves the margins as they were.
    /// </summary>
    public override void CalculateMargin(BoundComponent component) {
        if (component == null) return;

        if (Global3D.mode == ViewMode.PlanLayout) {
            Vector3 minP, maxP;
            // Plan layout uses the axis-aligned extent of the bounds, so a rotated component is
            // measured by its enclosing box; e.g. bounds from (0,0,0) to (2,0,1) give size
            // (2,0,1).
            component.bounds.BoundsPoint(out minP, out maxP);
            Vector3 tSize = new Vector3(maxP.x - minP.x, 0, maxP.z - minP.z);
            BoundComponent tBoundC = (BoundComponent)component.Clone();
            tBoundC.Size = tSize;
            tBoundC.CalculateBounds();

            boundComponent = tBoundC;
        } else {
            boundComponent = component;
        }
        Vector2[] v2s = new Vector2[0];
        string roomId = string.Empty;
        boundComponent.IsRoomComponent(out roomId);
        // With no room id, all four margins become zero-length at the origin with fixed
        // directions, and the method returns.
        if (string.IsNullOrEmpty(roomId)) {
            margins[0] = new Margin(Vector3.zero, Vector3.zero, Vector3.left);
            margins[1] = new Margin(Vector3.zero, Vector3.zero, Vector3.right);
            margins[2] = new Margin(Vector3.zero, Vector3.zero, Vector3.up);
            margins[3] = new Margin(Vector3.zero, Vector3.zero, Vector3.down);
            return;
        } else {
            // The room's inner polygon, flattened to 2D, is the outline the rays are cast against.
            RoomController tCon = Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController;
            v2s = tCon.Room.InPolygon.ToVector2();
        }
        // Room Polygon
        Polygon2 polygon = new Polygon2(v2s);
        // Component Polygon
        Vector2 center = boundComponent.Center.ToVector2();
        // Plan layout fills margins 0 and 1 along world axes, suspended ceiling fills all four,
        // and other modes fill 0 and 1 along the component's cross axis and its axis; the offset
        // is half the matching size, so each line starts at the component's edge.
        if (Global3D.mode == ViewMode.PlanLayout) {
            GetPoint(center, Vector2.up, boundComponent.Size.z.Abs() * 0.5f, polygon, out margins[0], component);
            GetPoint(center, Vector2.left, boundComponent.Size.x.Abs() * 0.5f, polygon, out margins[1], component);
        } else if (Global3D.mode == ViewMode.SuspendedCeiling) {
            GetPoint(center, Vector2.up, boundComponent.Size.z.Abs() * 0.5f, polygon, out margins[0], component);
            GetPoint(center, Vector2.left, boundComponent.Size.x.Abs() * 0.5f, polygon, out margins[1], component);
            GetPoint(center, Vector2.down, boundComponent.Size.z.Abs() * 0.5f, polygon, out margins[2], component);
            GetPoint(center, Vector2.right, boundComponent.Size.x.Abs() * 0.5f, polygon, out margins[3], component);
        } else {
            GetPoint(center, boundComponent.Axis.GetCrossDirection().ToVector2(), boundComponent.Size.z.Abs() * 0.5f, polygon, out margins[0], component);
            GetPoint(center, boundComponent.Axis.ToVector2(), boundComponent.Size.x.Abs() * 0.5f, polygon, out margins[1], component);
        }
    }

    /// <summary>
    /// Each candidate starts at the component edge (the centre plus half the size along the
    /// direction) and ends where the ray from the centre meets the room polygon, or at the origin
    /// if the ray hits nothing.
    /// </summary>
    private void GetPoint(Vector2 center, Vector2 dir, float fromCenterOffset, Polygon2 polygon, out Margin margin, BoundComponent com) {
        Vector3 from = Vector3.zero;
        Vector3 from2 = Vector3.zero;
        Vector3 to = Vector3.zero;
        Vector3 to2 = Vector3.zero;
        Vector2 d1 = dir;
        Ray2Polygon2Intr intrRes;

        Ray2 ray = new Ray2(center, d1);
        Vector2 ips1 = Vector2.zero;
        if (Intersection.FindRay2Polygon2(ref ray, polygon, out intrRes)) {
            ips1 = intrRes.Point0;
        }

        from = (center + d1 * fromCenterOffset).ToVector3();
        to = ips1.ToVector3();

        // For margin components, a closer hit on another margin component replaces the wall hit;
        // Config.UnInitVector3 marks the case where no such hit exists.
        if (com.IsMarginHouseComponent() && GetNearIntersectionPoint(com, ray).ToVector3() != Config.UnInitVector3 && from.DistanceToPoint(to) > from.DistanceToPoint(GetNearIntersectionPoint(com, ray).ToVector3())) {
            to = GetNearIntersectionPoint(com, ray).ToVector3();
        }

        // Components whose template type is "Ceiling" are shortened the same way, but on the
        // forward ray only.
        if (Init.TemplateConfig.GetSampleByComponent_ID(((int)(com.Type)).ToString() , null ) != null) {
            if (Init.TemplateConfig.GetSampleByComponent_ID(((int)(com.Type)).ToString(),null).Component_Type == "Ceiling" && GetNearIntersectionPoint(com, ray).ToVector3()!= Config.UnInitVector3 && from.DistanceToPoint(to) > from.DistanceToPoint(GetNearIntersectionPoint(com, ray).ToVector3())) {
                to = GetNearIntersectionPoint(com, ray).ToVector3();
            }
        }

        // The same steps run along the opposite direction, giving from2 and to2.
        Vector2 d2 = -dir;
        ray = new Ray2(center, d2);
        Vector2 ips2 = Vector2.zero;
        if (Intersection.FindRay2Polygon2(ref ray, polygon, out intrRes)) {
            ips2 = intrRes.Point0;
        }

        from2 = (center + d2 * fromCenterOffset).ToVector3();
        to2 = ips2.ToVector3();

        if (com.IsMarginHouseComponent() && GetNearIntersectionPoint(com, ray).ToVector3()!= Config.UnInitVector3 && from2.DistanceToPoint(to2) > from2.DistanceToPoint(GetNearIntersectionPoint(com,ray).ToVector3())) {
            to2 = GetNearIntersectionPoint(com, ray).ToVector3();
        }

        // Distances run from the centre to the shortened end for margin components, and to the raw
        // polygon hit otherwise.
        float dis1 = Vector2.Distance(center, boundComponent.IsMarginHouseComponent() ? to.ToVector2() : ips1);
        float dis2 = Vector2.Distance(center, boundComponent.IsMarginHouseComponent() ? to2.ToVector2() : ips2);

        // Suspended ceiling always keeps the forward side, because CalculateMargin asks for all
        // four directions separately. Otherwise the nearer side wins and a tie goes to the reverse
        // side; e.g. dis1 3 and dis2 1.5 keep from2 and to2.
        if (Global3D.mode == ViewMode.SuspendedCeiling) {
            margin = new Margin(from, to, d1.ToVector3());
        } else if (dis1 < dis2) {
            margin = new Margin(from, to, d1.ToVector3());
        } else {
            margin = new Margin(from2, to2, d2.ToVector3());
        }
    }


    /// <summary>
    /// Scans every margin controller except the component itself and returns the polygon hit
    /// closest to the ray origin, or a value built from Config.UnInitVector3 when nothing is hit.
    /// </summary>
    private Vector2 GetNearIntersectionPoint(BoundComponent com, Ray2 ray) {
        float minDistance = float.MaxValue;
        Vector2 minPoint = (Vector2)Config.UnInitVector3;
        Ray2Polygon2Intr tRPIr;
        List<BoundComponentController> selectCon = Singleton<HouseDriver>.Instance.HMgr.GetIsMarginController(); 
        for (int i = 0; i < selectCon.Count; i++) {
            Polygon2 polygon = new Polygon2(selectCon[i].BoundComponent.bounds.ToVector2());
            if (Intersection.FindRay2Polygon2(ref ray, polygon, out tRPIr) && !selectCon[i].BoundComponent.Id.Equals(com.Id) && minDistance > tRPIr.Point0.DistanceToPoint(ray.Center)) {
                minDistance = tRPIr.Point0.DistanceToPoint(ray.Center);
                minPoint = tRPIr.Point0;
            }
        }
        return minPoint;
    }

    #endregion
}
