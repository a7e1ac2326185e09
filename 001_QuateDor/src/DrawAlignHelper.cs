/*
 * Snaps points drawn on the floor plan to nearby reference points and shows the guide lines for
 * that snapping. The caller fills alignPoints and alignCrossPoint. DrawAlignCheck then picks, for
 * each axis, the nearest reference within a zoom-scaled range and stores the result in the private
 * align vector along with the alignX and alignZ flags. AlignMousePosition and DisplayCheck read
 * that state, so DrawAlignCheck has to run first on each update. Both also consult
 * CheckParallelLine to skip an axis whose segment already sits along the guide.
 */
using MathHelper=QuateDor.ZHouse.Helper.MathHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class DrawAlignHelper
{
    public Vector3 alignCrossPoint;
    /// <summary>
    /// Candidate points that DrawAlignCheck compares the cursor against; the list starts empty and
    /// is filled outside this class.
    /// </summary>
    public List<Vector3> alignPoints;
    public const float ANGLE = 5f;

    private LineRenderer alignXLine;
    private LineRenderer alignZLine;

    /// <summary>
    /// Set by DrawAlignCheck when a reference point is found within range on X; alignZ does the
    /// same for Z.
    /// </summary>
    public bool alignX;
    private bool alignZ;
    private Vector3 align;
    /// <summary>
    /// Fraction of the 2D camera's orthographic size used as the snap distance, so the range
    /// follows zoom: with size 5 it is 0.3 units.
    /// </summary>
    private float alignRange = 0.06f;
    public DrawAlignHelper()
    {
        var mat = Singleton<ResourcesHelper>.Instance.AlignMat();
        alignXLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignXLine.startWidth = alignXLine.endWidth = 0.02f;
        alignXLine.material = mat;
        alignXLine.positionCount = 2;

        alignZLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignZLine.startWidth = alignZLine.endWidth = 0.02f;
        alignZLine.material = mat;
        alignZLine.positionCount = 2;

        alignPoints = new List<Vector3>();
    }

    /// <summary>
    /// Locks the cursor to a horizontal or vertical line through alignCrossPoint when its direction
    /// lies within singleAngle of an axis, which is 45 degrees with onlyCross and 5 otherwise. From
    /// (0,0,0) to (3,0,1) the angle is about -18.4, so with onlyCross the result is (3,0,0), and
    /// without it the result is (3,0,1). Boundary angles such as exactly 45 fall in neither band
    /// and leave the point as is. The y is always 0.
    /// </summary>
    public Vector3 AlignCrossPoint(Vector3 worldPosition, bool onlyCross = true)
    {
        Vector3 lastPosition = alignCrossPoint;
        Vector3 Dir = (worldPosition - lastPosition).normalized;
        float radian = Mathf.Atan2(-Dir.z, Dir.x);
        float angle = radian * Mathf.Rad2Deg;
        float singleAngle = onlyCross ? 45 : 5;
        Vector3 v3;
        if ((angle > -singleAngle && angle < singleAngle) || (angle > 180 - singleAngle || angle < -(180 - singleAngle)))
        {
            v3 = new Vector3(worldPosition.x, 0, lastPosition.z);
        }
        else if ((angle > 90 - singleAngle && angle < 90 + singleAngle) || (angle > -(90 + singleAngle) && angle < -(90 - singleAngle)))
        {
            v3 = new Vector3(lastPosition.x, 0, worldPosition.z);
        }
        else
        {
            v3 = worldPosition;
        }
        v3.y = 0;
        return v3;
    }

    /// <summary>
    /// For each axis, keeps the alignPoints entry closest to point on that axis and under
    /// alignCorrectRange. Each hit must beat the previous one, so with a range of 0.3 and distances
    /// 0.2, 0.4 and 0.1, the 0.4 point is rejected and the 0.1 point wins.
    /// </summary>
    public void DrawAlignCheck(Vector3 point, Vector3 dir, Vector3 startPos)
    {
        // Flags are cleared first so that a call with no match leaves no snap from an earlier
        // call; align keeps its old values but is ignored while the flags are false.
        alignX = alignZ = false;
        float lastXDisplacement = float.MaxValue;
        float lastZDisplacement = float.MaxValue;
        float alignCorrectRange = alignRange * Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize;

        var walls = HouseHelper.House.GetCurrentWalls();
        var rooms = HouseHelper.House.GetCurrentRooms();
        // Wall under startPos; in draw mode, reference points lying on it are skipped.
        var tick = HouseHelper.House.FindCurrentLevelWallByPoint(startPos, walls);
        foreach (var p in alignPoints)
        {
            bool switchFace = false;
            float xDisplacement = Mathf.Abs(point.x - p.x);
            float zDisplacement = Mathf.Abs(point.z - p.z);
            if (xDisplacement < lastXDisplacement && xDisplacement < alignCorrectRange)
            {
                if (HouseHelper.House.IsDrawMode())
                {
                    // In draw mode a point counts only if a wall is found at it along the drawing
                    // direction; continue skips the rest of this point, including its Z check.
                    var w1 = HouseHelper.House.FindCurrentLevelWallByPoint(p, walls, dir.normalized);
                    if (w1 == null)
                        continue;
                    if (tick != null && MathHelper.PointInLineXZ(tick.V1.P, tick.V2.P, p))
                        continue;
                    foreach (var r in rooms)
                    {
                        // Inside a room, the snap moves back along dir by half the wall thickness:
                        // with p.x 2, dir (1,0,0) and thickness 0.2, align.x becomes 1.9.
                        if (r.Polygon.Contains(p))
                        {
                            align.x = p.x - (dir * w1.Tickness * 0.5f).x;
                            switchFace = true;
                        }
                    }
                    if (!switchFace)
                    {
                        // Otherwise the x of whichever end of the wall face seen from its eye is
                        // nearer to point is used.
                        var v = w1.GetCanSeeWallByEye(w1.eye);
                        if (Vector3.Distance(v.v1, point) < Vector3.Distance(v.v2, point))
                        {
                            align.x = v.v1.x;
                        }
                        else
                        {
                            align.x = v.v2.x;
                        }
                    }
                    alignX = true;
                    lastXDisplacement = xDisplacement;
                }
                else
                {
                    alignX = true;
                    lastXDisplacement = xDisplacement;
                    align.x = p.x;
                }
            }

            if (zDisplacement < lastZDisplacement && zDisplacement < alignCorrectRange)
            {
                if (HouseHelper.House.IsDrawMode())
                {
                    var w1 = HouseHelper.House.FindCurrentLevelWallByPoint(p, walls, dir.normalized);
                    if (w1 == null)
                        continue;
                    if (tick != null && MathHelper.PointInLineXZ(tick.V1.P, tick.V2.P, p))
                        continue;
                    foreach (var r in rooms)
                    {
                        if (r.Polygon.Contains(p))
                        {
                            align.z = p.z - (dir * w1.Tickness * 0.5f).z;
                            switchFace = true;
                        }
                    }
                    if (!switchFace)
                    {
                        var v = w1.GetCanSeeWallByEye(w1.eye);
                        if (Vector3.Distance(v.v1, point) < Vector3.Distance(v.v2, point))
                        {
                            align.z = v.v1.z;
                        }
                        else
                        {
                            align.z = v.v2.z;
                        }
                    }
                    alignZ = true;
                    lastZDisplacement = zDisplacement;
                }
                else
                {
                    alignZ = true;
                    lastZDisplacement = zDisplacement;
                    align.z = p.z;
                }
                
            }
        }
    }

    /// <summary>
    /// Flattens endPosition to y 0 and replaces x and/or z with the snapped values where
    /// CheckParallelLine allows. newEndPosition keeps the unsnapped copy, since Vector3 is a value
    /// type.
    /// </summary>
    public Vector3 AlignMousePosition(Vector3 startPosition, Vector3 endPosition, float halfWallThickness)
    {
        Vector3 newEndPosition;
        Vector3 v3 = new Vector3(endPosition.x, 0, endPosition.z);
        newEndPosition = v3;
        if (alignX && CheckParallelLine(startPosition, endPosition, halfWallThickness, true))
        {
            v3.x = align.x;
        }

        if (alignZ && CheckParallelLine(startPosition, endPosition, halfWallThickness, false))
        {
            v3.z = align.z;
        }
        // With ObliqueDraw at 0, a result whose rounded angle is not a multiple of 90 is
        // reconsidered. X alone and then Z alone are tried, and the first that gives a multiple of
        // 90 is returned; otherwise the unsnapped point is returned. Start (1,0,0), end
        // (1.03,0,2), align.x 1 and align.z 1.9 give (1,0,1.9) at -90, which is kept.
        if (DrawMode.drawSettingCfg.ObliqueDraw == 0)
        {
            Vector3 Dir = (v3 - startPosition).normalized;
            float radian = Mathf.Atan2(-Dir.z, Dir.x);
            double angle = radian * Mathf.Rad2Deg;
            if (Math.Round(angle) % 90 != 0)
            {
                if (alignX)
                {
                    v3 = new Vector3(endPosition.x, 0, endPosition.z);
                    v3.x = align.x;
                    Dir = (v3 - startPosition).normalized;
                    radian = Mathf.Atan2(-Dir.z, Dir.x);
                    angle = radian * Mathf.Rad2Deg;
                    if (Math.Round(angle) % 90 == 0)
                    {
                        newEndPosition = v3;
                        return newEndPosition;
                    }
                }

                if (alignZ)
                {
                    v3 = new Vector3(endPosition.x, 0, endPosition.z);
                    v3.z = align.z;
                    Dir = (v3 - startPosition).normalized;
                    radian = Mathf.Atan2(-Dir.z, Dir.x);
                    angle = radian * Mathf.Rad2Deg;
                    if (Math.Round(angle) % 90 == 0)
                    {
                        newEndPosition = v3;
                        return newEndPosition;
                    }
                }

                return newEndPosition;
            }
        }
        newEndPosition = v3;
        return newEndPosition;
    }

    /// <summary>
    /// An axis's guide shows only when that axis has a snap, the segment v1-v2 spans more than 1e-5
    /// on it, and CheckParallelLine allows it. The line runs from -100 to 100 at height 0.5.
    /// </summary>
    public void DisplayCheck(Vector3 v1, Vector3 v2, float halfWallThickness)
    {
        if (alignX && Math.Abs(v1.x - v2.x) > 1e-05f)
        {
            if (!CheckParallelLine(v1, v2, halfWallThickness, true))
            {
                alignXLine.enabled = false;
            }
            else
            {
                if (!alignXLine.enabled)
                {
                    alignXLine.enabled = true;
                }

                alignXLine.SetPosition(0, new Vector3(align.x, 0.5f, -100));
                alignXLine.SetPosition(1, new Vector3(align.x, 0.5f, 100));
            }
        }
        else
        {
            alignXLine.enabled = false;
        }

        if (alignZ && Math.Abs(v1.z - v2.z) > 1e-05f)
        {
            if (!CheckParallelLine(v1, v2, halfWallThickness, false))
            {
                alignZLine.enabled = false;
                return;
            }
            if (!alignZLine.enabled)
            {
                alignZLine.enabled = true;
            }

            alignZLine.SetPosition(0, new Vector3(-100, 0.5f, align.z));
            alignZLine.SetPosition(1, new Vector3(100, 0.5f, align.z));
        }
        else
        {
            alignZLine.enabled = false;
        }
    }

    /// <summary>
    /// Returns false when the segment barely spans the axis and its end already sits near the
    /// guide. With halfWallThickness 0.12, X rejects |v1.x-v2.x| &lt;= 0.264 together with
    /// |v2.x-align.x| &lt;= 0.144. Z uses the factors 3 and 1.5, which give 0.36 and 0.18.
    /// </summary>
    private bool CheckParallelLine(Vector3 v1, Vector3 v2, float halfWallThickness, bool isAlignX)
    {
        if (isAlignX)
        {
            if (Math.Abs(v1.x - v2.x) <= 2.2 * halfWallThickness && Math.Abs(v2.x - align.x) <= 1.2 * halfWallThickness)
            {
                return false;
            }
        }
        else
        {
            if (Math.Abs(v1.z - v2.z) <= 3 * halfWallThickness && Math.Abs(v2.z - align.z) <= 1.5 * halfWallThickness)
            {
                return false;
            }
        }
        return true;
    }

    ///<summary>
    ///隐藏对齐线
    ///</summary>
    public void HideAlignLine()
    {
        // Clearing the flags stops AlignMousePosition and DisplayCheck from snapping until
        // DrawAlignCheck finds matches again.
        alignX = alignZ = false;
        alignXLine.enabled = false;
        alignZLine.enabled = false;
    }
}
