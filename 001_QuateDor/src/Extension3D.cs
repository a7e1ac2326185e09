/*
 * Extension helpers for the plan and 3D views. They convert wall-point lists between 2D, 3D and
 * drawing forms, prune points where polygon edges cross, and test a component's axis-aligned box
 * against other components, walls or vertices of the current house level. Small vector, bounds,
 * material and tween utilities complete the set. All house queries go through HouseHelper.House,
 * and the overlap tests return at the first hit.
 */
using Dest.Math;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public static class Extension3D
{

    /// <summary>
    /// This produces a new array of the same length, keeping each entry's P0 and flattening its
    /// point with ToVector2.
    /// </summary>
    public static WallPointOutV2[] ToVector2(this WallPointOut[] list)
    {
        var list2 = new WallPointOutV2[list.Length];
        for (int i = 0; i < list.Length; i++)
        {
            list2[i] = new WallPointOutV2(list[i].Point.ToVector2(), list[i].P0);
        }
        return list2;
    }

    /// <summary>
    /// Every point is wrapped as a WallPoint with true, an empty string and "no" as its last
    /// argument, in input order.
    /// </summary>
    public static List<WallPoint> ToVector3AboutDraw(this IEnumerable<Vector3> list)
    {
        var list2 = new List<WallPoint>();
        foreach (var point in list)
        {
            list2.Add(new WallPoint(point, true, string.Empty, "no"));
        }
        return list2;
    }

    /// <summary>
    /// This works like the overload below, except that each entry's P0 is replaced by "no".
    /// </summary>
    public static List<WallPoint> ToVector3AboutDrawNo(this List<WallPointOut> list)
    {
        var list2 = new List<WallPoint>();
        for (int i = 0; i < list.Count; i++)
        {
            list2.Add(new WallPoint(list[i].Point, true, string.Empty, "no"));
        }
        return list2;
    }

    /// <summary>
    /// Each WallPointOut becomes a WallPoint that carries over its point and its P0 value.
    /// </summary>
    public static List<WallPoint> ToVector3AboutDraw(this List<WallPointOut> list)
    {
        var list2 = new List<WallPoint>();
        for (int i = 0; i < list.Count; i++)
        {
            list2.Add(new WallPoint(list[i].Point, true, string.Empty, list[i].P0));
        }
        return list2;
    }

    /// <summary>
    /// The scan takes four consecutive points cyclically and tests segment p1–p2 against p3–p4.
    /// When GetIntersection sets op to 2, the third point (i + 2) is marked. Marked points are
    /// removed only after the scan, so indices stay stable while testing. The same list is modified
    /// in place and then returned. With fewer than four points the modulo wraps and reuses points,
    /// and an empty list is returned unchanged.
    /// </summary>
    public static List<WallPoint> ClearCrossPoint(this List<WallPoint> wallPoints)
    {
        int op = 0;

        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        Vector3 p3 = Vector3.zero;
        Vector3 p4 = Vector3.zero;

        List<WallPoint> remlist = new List<WallPoint>();
        for (int i = 0; i < wallPoints.Count; i++)
        {
            p1 = wallPoints[i].Point;
            p2 = wallPoints[(i + 1) % wallPoints.Count].Point;
            p3 = wallPoints[(i + 2) % wallPoints.Count].Point;
            p4 = wallPoints[(i + 3) % wallPoints.Count].Point;
            Vector3 v1 = MathMeath.GetIntersection(p1, p2, p3, p4, ref op);
            if (op == 2)
            {
                remlist.Add(wallPoints[(i + 2) % wallPoints.Count]);
            }
        }

        for (int i = 0; i < remlist.Count; i++)
        {
            // Remove deletes the first entry equal to the marked one.
            wallPoints.Remove(remlist[i]);
        }

        return wallPoints;

    }

    /// <summary>
    /// 自定义扩展方法
    /// </summary>
    /// <param name="updown">是否转换为上下两侧的坐标</param>
    /// <param name="height">需要转化选装的高度</param>
    public static Vector3[] ToVector3(this List<WallPoint> list, bool updown, float height = 0)
    {
        // When updown is true, the order is reversed and every y becomes height; for example, [A,
        // B, C] becomes [C, B, A] at y = height. Otherwise the order is kept and y becomes 0.
        var arr = new Vector3[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            if (updown)
            {
                arr[i] = list[list.Count - 1 - i].Point;
                arr[i].y = height;
            }
            else
            {
                arr[i] = list[i].Point;
                arr[i].y = 0;
            }
        }
        return arr;
    }

    /// <summary>
    /// 是否覆盖Overlap
    /// </summary>
    public static bool OverlapCheck(this BoundComponent boundComponent)
    {
        // Overlap testing is skipped, returning false, for beams and for component types whose
        // template sample has Is_Overlap set. The sample is looked up by the numeric type as a
        // string.
        bool isEdit = false;//需求修改 “是否能压其他构建”
        // 判断是否为屋梁,屋梁不判断有没有压到其他构件
        if (Init.TemplateConfig.GetSampleByComponent_ID(((int)boundComponent.Type).ToString(), null) != null)
        {
            isEdit = Init.TemplateConfig.GetSampleByComponent_ID(((int)boundComponent.Type).ToString(), null).Is_Overlap;
        }
        if (boundComponent.Type == ComponentEnum.BeamBase || isEdit == true)
        {
            return false;
        }
        // This is an axis-aligned box built directly from Center and Size, with Axis not applied.
        var boundTest = new Bounds(boundComponent.Center, boundComponent.Size);
        foreach (var c in HouseHelper.House.GetCurrentComponents())
        {
            var boundComponent1 = c as BoundComponent;
            //家具校验不在平面布置模式 则不检验
            if (boundComponent1 is Furniture && Global3D.mode != ViewMode.PlanLayout)
                continue;

            if (boundComponent1 == null || boundComponent1.Equals(boundComponent))
                continue;
            var bounds = new Bounds(boundComponent1.Center, boundComponent1.Size);
            if (boundTest.Intersects(bounds))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否发生墙体投影相交
    /// </summary>

    public static bool OverLapWallCheck(this BoundComponent boundComponent, out WallBase wallBase)
    {
        // wallBase stays null unless a wall footprint intersects the component's box.
        wallBase = null;
        var boundTest = new Bounds(boundComponent.Center, boundComponent.Size);
        foreach (var wall in HouseHelper.House.GetCurrentWalls())
        {
            if (wall != null && !wall.Equals(boundComponent))
            {
                var dir = wall.V2.P - wall.V1.P;
                dir.y = 0;
                dir = dir.normalized;
                // The wall footprint is sized from the flattened direction. For example, a wall
                // along x with length 4 and thickness 0.2 gives (4, 0, 0.2). For diagonal walls
                // the box is not the exact footprint. Because the y size is 0, the component's box
                // must also span the wall's mid-height y to intersect.
                var bounds = new Bounds((wall.V1.P + wall.V2.P) * 0.5f,
                    new Vector3(Mathf.Abs(dir.x) * wall.GetLength() + Mathf.Abs(dir.z) * wall.Tickness, 0,
                        Mathf.Abs(dir.z) * wall.GetLength() + Mathf.Abs(dir.x) * wall.Tickness));
                if (boundTest.Intersects(bounds))
                {
                    wallBase = wall;
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// 获取多边形的中点
    /// </summary>
    public static Vector3 GetPolygonCenter(this List<Vector3> Polygon)
    {
        // A null or empty polygon gives Vector3.zero.
        Vector3 centroid = Vector3.zero;

        if (Polygon == null || Polygon.Count == 0)
        {
            return centroid;
        }

        // For a convex polygon the result is the plain average of its vertices; for example, the
        // square (0,0), (2,0), (2,2), (0,2) in XZ gives (1, 0, 1). Non-convex polygons are handed
        // to PolygonInRect.CalculateRectInPolygon instead.
        if (Polygon.ToArray().IsConvex())
        {
            var temp = Polygon[0];
            int vcount = Polygon.Count;
            for (var i = 1; i < vcount; i++)
            {
                temp += Polygon[i];
            }
            centroid = temp / vcount;
        }
        else
        {
            centroid = PolygonInRect.CalculateRectInPolygon(Polygon.ToArray());
        }

        return centroid;
    }

    /// <summary>
    /// This returns sharedMaterial, so changes made through it affect every renderer using that
    /// material.
    /// </summary>
    public static Material GetMaterial(this Renderer render)
    {
        return render.sharedMaterial;
    }

    /// <summary>
    /// 检查构建与构建之前的碰撞问题
    /// </summary>
    public static bool OverlapComponentCheck(this BoundComponent boundComponent)
    {
        // 判断是否为屋梁,屋梁不判断有没有压到其他构件
        if (boundComponent.Type == ComponentEnum.BeamBase)
        {
            return false;
        }
        // This is the same test as OverlapCheck, but without the template lookup or the
        // furniture/mode filter. Only beams are exempt.
        var boundtest = new Bounds(boundComponent.Center, boundComponent.Size);
        foreach (var c in HouseHelper.House.GetCurrentComponents())
        {
            var boundComponent1 = c as BoundComponent;
            if (boundComponent1 != null && !boundComponent1.Equals(boundComponent))
            {
                var bounds = new Bounds(boundComponent1.Center, boundComponent1.Size);
                if (boundtest.Intersects(bounds))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 检查构建是否与房间构建碰撞
    /// </summary>
    public static bool OverlapVertex(this BoundComponent boundComponent)
    {
        // 判断是否为屋梁,屋梁不判断有没有压到其他构件
        if (boundComponent.Type == ComponentEnum.BeamBase)
        {
            return false;
        }
        // This reports true if any vertex of the current level lies inside the component's
        // axis-aligned box.
        var boundtest = new Bounds(boundComponent.Center, boundComponent.Size);
        foreach (var vertex in HouseHelper.House.GetCurrentVertexs())
        {
            if (boundtest.Contains(vertex.P))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 构建移动
    /// </summary>
    public static Tweener DoMove(this Vector3 vec3, Vector3 target, float duration)
    {
        // The method tweens from vec3 to target over duration seconds and returns the Tweener.
        return DOTween.To(() => vec3, x => vec3 = x, target, duration);
    }

    /// <summary>
    /// 获取Bounds的体积
    /// </summary>
    public static float GetVolume(this Bounds bounds)
    {
        // For example, size (2, 3, 4) gives 24. A zero extent on any axis gives 0.
        var temp = bounds.size;
        return temp.x * temp.y * temp.z;
    }


    /// <summary>
    /// Given a 2D plane and a line, find the projected point on the line.
    /// 求点在直线上的投影
    /// </summary>
    public static Vector3 GetProjectToLine(this Vector3 _Point, Vector3 L0Point, Vector3 L1Point)
    {
        // All three points are flattened to y = 0, and the result has y = 0. AC and BD are the XZ
        // direction from L1 to L0, and the denominator is its squared length. For example, point
        // (1, 0, 1) on the line (0,0,0)–(2,0,0) gives AC = -2, BD = 0 and a result of (1, 0, 0).
        // Coincident line points make the denominator zero.
        _Point.y = 0;
        L0Point.y = 0;
        L1Point.y = 0;

        Vector3 Point = Vector3.zero;
        float A = _Point.x;
        float B = _Point.z;
        float C = L0Point.x;
        float D = L0Point.z;
        float E = L1Point.x;
        float F = L1Point.z;
        float AC = L0Point.x - L1Point.x;
        float BD = L0Point.z - L1Point.z;

        Point.x = (A * AC * AC + B * BD * AC - (F * C - D * E) * BD) / (BD * BD + AC * AC);
        Point.z = (B * BD * BD + A * BD * AC + (F * C - D * E) * AC) / (BD * BD + AC * AC);

        return Point;
    }

    /// <summary>
    /// Each string is a vertex id resolved on the current level, and the vertex positions are
    /// returned in input order.
    /// </summary>
    public static List<Vector3> GetRoomPoint(this string[] pointstr)
    {
        List<Vector3> tempList = new List<Vector3>();
        for (int i = 0; i < pointstr.Length; i++)
        {
            tempList.Add(HouseHelper.House.FindCurrentLevelVertex(pointstr[i]).P);
        }
        return tempList;
    }

}
