/*
 * Provides geometry on the XZ plane: two GetIntersection overloads intersect the infinite lines
 * through two segments and report in different forms whether the point falls on the segments, and
 * FindCornerPoint drops collinear points from a closed outline. All methods are static and keep no
 * state.
 */
using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;

public class MathMeath
{

    public MathMeath()
    {
    }

    /// <summary>
    /// 获取两条线段的交点
    /// </summary>
    /// <param name="a">线段AB端点A</param>
    /// <param name="b">线段AB端点B</param>
    /// <param name="c">线段CD端点C</param>
    /// <param name="d">线段CD端点D</param>
    /// <returns>BD线段交点</returns>
    public static Vector3 GetIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d, ref bool crossin)
    {
        // Closed-form intersection of line AB with line CD using x and z only, so y stays 0;
        // parallel lines make both denominators zero, giving infinite or NaN coordinates that fail
        // every range test below, so crossin ends false.
        Vector3 intersection = new Vector3(0, 0, 0);

        // Example: a=(0,0,0), b=(2,0,0), c=(1,0,-1), d=(1,0,1) give x = 4/4 = 1 and z = 0/-4 = 0,
        // so the point is (1,0,0) and crossin is true.
        intersection.x = ((b.x - a.x) * (c.x - d.x) * (c.z - a.z) - c.x * (b.x - a.x) * (c.z - d.z) + a.x * (b.z - a.z) * (c.x - d.x))
            / ((b.z - a.z) * (c.x - d.x) - (b.x - a.x) * (c.z - d.z));
        intersection.z = ((b.z - a.z) * (c.z - d.z) * (c.x - a.x) - c.z * (b.z - a.z) * (c.x - d.x) + a.z * (b.x - a.x) * (c.z - d.z))
            / ((b.x - a.x) * (c.z - d.z) - (b.z - a.z) * (c.x - d.x));

        // Differences within Epsilon are snapped to zero so a point landing on an endpoint still
        // passes the between-endpoints test despite float error.
        float dx_AB_a = Math.Abs(intersection.x - a.x) < MathUtils.Epsilon ? 0 : intersection.x - a.x;
        float dx_AB_b = Math.Abs(intersection.x - b.x) < MathUtils.Epsilon ? 0 : intersection.x - b.x;
        float dx_CD_c = Math.Abs(intersection.x - c.x) < MathUtils.Epsilon ? 0 : intersection.x - c.x;
        float dx_CD_d = Math.Abs(intersection.x - d.x) < MathUtils.Epsilon ? 0 : intersection.x - d.x;

        float dz_AB_a = Math.Abs(intersection.z - a.z) < MathUtils.Epsilon ? 0 : intersection.z - a.z;
        float dz_AB_b = Math.Abs(intersection.z - b.z) < MathUtils.Epsilon ? 0 : intersection.z - b.z;
        float dz_CD_c = Math.Abs(intersection.z - c.z) < MathUtils.Epsilon ? 0 : intersection.z - c.z;
        float dz_CD_d = Math.Abs(intersection.z - d.z) < MathUtils.Epsilon ? 0 : intersection.z - d.z;

        // The point is on both segments when, on each axis, it lies between each pair of
        // endpoints; both branches return the rounded line intersection, so callers get a point
        // even when crossin is false.
        if (dx_AB_a * dx_AB_b <= 0 && dx_CD_c * dx_CD_d <= 0 && dz_AB_a * dz_AB_b <= 0 && dz_CD_c * dz_CD_d <= 0)
        {
            crossin = true;
            return MathUtils.RoundVector3(intersection);
        }
        else
        {
            crossin = false;
            return MathUtils.RoundVector3(intersection);
        }
    }

    /// <summary>
    /// 获取两条线段的交点
    /// </summary>
    /// <param name="a">线段AB端点A</param>
    /// <param name="b">线段AB端点B</param>
    /// <param name="c">线段CD端点C</param>
    /// <param name="d">线段CD端点D</param>
    /// <returns>BD线段交点</returns>
    public static Vector3 GetIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d, ref int crossline)
    {
        // Same line intersection without epsilon snapping or rounding; crossline becomes 2 when
        // the point is on both segments, 1 when it lies only within AB, -1 when only within CD,
        // and 0 otherwise.
        Vector3 intersection = new Vector3(0, 0, 0);

        intersection.x = ((b.x - a.x) * (c.x - d.x) * (c.z - a.z) - c.x * (b.x - a.x) * (c.z - d.z) + a.x * (b.z - a.z) * (c.x - d.x))
            / ((b.z - a.z) * (c.x - d.x) - (b.x - a.x) * (c.z - d.z));
        intersection.z = ((b.z - a.z) * (c.z - d.z) * (c.x - a.x) - c.z * (b.z - a.z) * (c.x - d.x) + a.z * (b.x - a.x) * (c.z - d.z))
            / ((b.x - a.x) * (c.z - d.z) - (b.z - a.z) * (c.x - d.x));

        if ((intersection.x - a.x) * (intersection.x - b.x) <= 0 &&
            (intersection.x - c.x) * (intersection.x - d.x) <= 0 &&
            (intersection.z - a.z) * (intersection.z - b.z) <= 0 &&
            (intersection.z - c.z) * (intersection.z - d.z) <= 0
            )
        {
            crossline = 2;
            return intersection;
        }

        // The parameters are struct copies, so zeroing their y leaves the caller's vectors
        // untouched.
        intersection.y = 0;
        a.y = 0;
        b.y = 0;
        c.y = 0;
        d.y = 0;

        // Unit vectors from the point to both ends cancel only when the point sits strictly
        // between them; Unity's Vector3 equality is approximate, so near-cancellation also counts.
        if ((intersection - a).normalized + (intersection - b).normalized == Vector3.zero)
        {
            crossline = 1;
        }
        else if ((intersection - c).normalized + (intersection - d).normalized == Vector3.zero)
        {
            crossline = -1;
        }
        else
        {
            crossline = 0;
        }

        return intersection;
    }

    /// <summary>
    /// 查找墙体点中的拐角点（去除共线的点）
    /// </summary>
    /// <param name="wallPoint"></param>
    /// <returns></returns>
    public static List<Vector3> FindCornerPoint(List<Vector3> wallPoint)
    {
        // Keeps point i only when the edge leaving it is not collinear with the last kept
        // direction, skipping zero-length edges; the first point is kept at the start and removed
        // at the end if the closing edge lies on the first edge's line.
        Vector3 startWall = Vector3.zero;
        Vector3 lastWall = Vector3.zero;
        List<Vector3> tempWallPoint = new List<Vector3>();
        Vector3 first = Vector3.zero;
        // Example on XZ: (0,0),(1,0),(2,0),(2,2),(0,2) keep (0,0),(2,0),(2,2),(0,2), since the
        // edge leaving (1,0) continues the first edge's direction.
        for (int i = 0; i < wallPoint.Count; i++)
        {
            // Direction of the edge from point i to the next, wrapping from the last point back to
            // the first.
            Vector3 tempWall = (wallPoint[(i + 1) % wallPoint.Count].GetF3Vector3() - wallPoint[i].GetF3Vector3()).normalized;
            if (i == 0)
            {
                tempWallPoint.Add(wallPoint[i]);
                lastWall = tempWall;
                first = tempWall;
            }
            else
            {
                bool iscolinear = tempWall.EquatableSameLine(lastWall);
                if (i == wallPoint.Count - 1)
                {
                    // A collinear closing edge adds no point, and the first point is also removed
                    // when the closing direction equals the first edge's direction.
                    if (iscolinear && tempWall != Vector3.zero)
                    {
                        lastWall = tempWall;
                        if (lastWall == first)
                            tempWallPoint.RemoveAt(0);
                    }
                    else if (!iscolinear && tempWall != Vector3.zero)
                    {
                        // A turning closing edge keeps the last point, and the first point is
                        // still dropped if the closing edge lies on the first edge's line.
                        tempWallPoint.Add(wallPoint[i]);
                        lastWall = tempWall;
                        if (lastWall.EquatableSameLine(first))
                            tempWallPoint.RemoveAt(0);
                    }
                }
                else
                {
                    // Middle points whose outgoing edge is zero-length or collinear with the last
                    // kept direction add nothing.
                    if (!iscolinear && tempWall != Vector3.zero && lastWall != Vector3.zero)
                    {
                        tempWallPoint.Add(wallPoint[i]);
                        lastWall = tempWall;
                    }
                    else if (!iscolinear && lastWall == Vector3.zero && tempWall != Vector3.zero)
                    {
                        // While no direction is known yet, the first non-zero edge becomes both
                        // the running and the first direction without adding its point.
                        lastWall = tempWall;
                        first = tempWall;
                    }
                }
            }
        }
        return tempWallPoint;
    }
}
