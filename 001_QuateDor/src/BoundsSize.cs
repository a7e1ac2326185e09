/*
 * Builds dimension annotations around the current house plan. It takes the plan's vertex extents
 * and pushes them out by a margin into a rectangle. For each rectangle edge, it projects room
 * inner-outline points and selected component points onto that edge. The projected points become
 * tick lines, short diagonal slashes and text labels that measure each gap between neighbouring
 * points. CalculateBounds drives the chain by calling CalculateSizePoints, which fills
 * obliquePoints and drawSizePoints and hands them to CreateSizes and CreateDrawSizeLines. Each
 * rebuild first destroys the previous labels and returns the previous lines to the pool, and
 * Release frees everything, including the slash material.
 */
using Dest.Math;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;

public class BoundsSize
{
    /// <summary>
    /// outSize is the margin added on every side of the plan extents, and layer is applied to every
    /// label and line this object creates.
    /// </summary>
    public BoundsSize(float outSize, int layer)
    {
        this.outSize = outSize;
        this.layer = layer;
        obliquePoints = new List<Vector3[]>();
        drawSizePoints = new List<Vector3[]>();
        sizes = new Dictionary<string, Text>();
    }

    private Vector3[] outBounds;
    private List<Vector3[]> obliquePoints;
    private List<Vector3[]> drawSizePoints;
    /// <summary>
    /// Pooled LineRenderers for ticks and slashes. It stays null until the first
    /// CreateDrawSizeLines call, which is why Release checks it for null.
    /// </summary>
    private List<LineRenderer> sizePointsLines;

    /// <summary>
    /// Labels are keyed by the generated id given to SizeHelper.Create, and the same key is later
    /// passed to SizeHelper.Destroy.
    /// </summary>
    private Dictionary<string, Text> sizes;

    private int layer;
    private float outSize;

    /// <summary>
    /// These are the unexpanded plan extents from the last CalculateBounds run. CalculatePoints
    /// clamps projected points into this range.
    /// </summary>
    private Vector3 srcMin;
    private Vector3 srcMax;

    private string oneTimeMsg = string.Empty;

    /// <summary>
    /// A black copy of the house size material. It is created for the first slash line, shared by
    /// every slash line after that, and destroyed only in Release.
    /// </summary>
    private Material obliqueMat;

    /// <summary>
    /// 扩展之后的边界
    /// </summary>
    public Vector3[] GetOutBounds { get { CalculateBounds(); return outBounds; } }
    /// <summary>
    /// 销毁资源
    /// </summary>
    public void Release()
    {
        DestroySizes();

        if (obliqueMat != null)
        {
            UnityEngine.Object.Destroy(obliqueMat);
            obliqueMat = null;
        }

        // Lines are handed back to the pool rather than destroyed, and the list is cleared so a
        // later rebuild starts empty.
        if (sizePointsLines != null && sizePointsLines.Count > 0)
        {
            for (int i = 0; i < sizePointsLines.Count; i++)
            {
                if (sizePointsLines[i] && sizePointsLines[i].gameObject)
                {
                    Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(sizePointsLines[i].gameObject);
                }
            }
            sizePointsLines.Clear();
        }
    }

    /// <summary>
    /// 销毁尺寸
    /// </summary>
    public void DestroySizes()
    {
        if (sizes != null)
        {
            foreach (var item in sizes)
            {
                SizeHelper.Destroy(item.Key);
            }
            sizes.Clear();
        }

    }

    /// <summary>
    /// Only label visibility changes here; the tick and slash lines keep their state.
    /// </summary>
    public void ShowSizes(bool show)
    {
        if(sizes != null)
        {
            foreach (var item in sizes)
            {
                if(item.Value && item.Value.gameObject)
                {
                    item.Value.gameObject.SetActive(show);
                }
            }
        }
    }

    /// <summary>
    /// 计算边界
    /// </summary>
    public void CalculateBounds()
    {
        // With no house, the method returns without touching outBounds, so the previous value
        // stays (null before any successful run). GetOutBounds calls this method on every read, so
        // each read also rebuilds all labels and lines.
        if(HouseHelper.House == null)
        {
            return;
        }

        var bounds = HouseHelper.House.GetCurrentVertexs().ToVector3();
        Extension.BoundsPoint(bounds, out var min, out var max);
        srcMin = min;
        srcMax = max;
        // The margin is applied on all three axes, but the rectangle below keeps only x and z, at
        // height 0. For extents x 0..10, z 0..6 and outSize 1, the corners are (-1,0,7), (11,0,7),
        // (11,0,-1) and (-1,0,-1), running clockwise from top-left.
        min -= Vector3.one * outSize;
        max += Vector3.one * outSize;
        outBounds = new Vector3[] {
                    new Vector3(min.x,0,max.z),
                    new Vector3(max.x,0,max.z),
                    new Vector3(max.x,0,min.z),
                    new Vector3(min.x,0,min.z)
                };

        CalculateSizePoints();
    }

    /// <summary>
    /// 计算房间的轮廓点 
    /// 四边对应直线：
    ///             -     _
    ///  |              -   |
    ///  |                 |
    ///  |              _   -
    ///              -     -
    /// 1 ：                  -
    /// 2 : |
    /// 3 :              -
    /// 4 :  |
    /// </summary>
    protected void CalculateSizePoints()
    {
        // Both lists are rebuilt from scratch. Every edge appends one entry to drawSizePoints,
        // while obliquePoints gains an entry only for edges with at least two projected points.
        obliquePoints.Clear();
        drawSizePoints.Clear();
        // The edges run 0→1 (+x), 1→2 (-z), 2→3 (-x) and 3→0 (+z). Each segment's direction
        // decides which side CalculateDrawPoints extends the ticks to.
        var seg = new Segment3(outBounds[0], outBounds[1]);
        drawSizePoints.Add(CalculateDrawPoints(CalculatePoints(seg), seg.Direction));

        seg = new Segment3(outBounds[1], outBounds[2]);
        drawSizePoints.Add(CalculateDrawPoints(CalculatePoints(seg), seg.Direction));

        seg = new Segment3(outBounds[2], outBounds[3]);
        drawSizePoints.Add(CalculateDrawPoints(CalculatePoints(seg), seg.Direction));

        seg = new Segment3(outBounds[3], outBounds[0]);
        drawSizePoints.Add(CalculateDrawPoints(CalculatePoints(seg), seg.Direction));

        CreateSizes();
        CreateDrawSizeLines();
    }

    /// <summary>
    /// 计算轮廓的 投影/直线 点
    /// </summary>
    /// <param name="seg"></param>
    /// <param name="boollr"></param>
    /// <returns></returns>
    protected Vector3[] CalculatePoints(Segment3 seg, bool boollr = false)
    {
        var turePoint = new List<Vector3>();

        //添加房间的边界 (加住房内轮廓,替换外轮廓)
        foreach (var item in HouseHelper.House.GetCurrentRooms())
        {
            // Each room contributes its inner outline after ClearCrossPoint has been applied to
            // it.
            var temp = item.CullInPolygon();
            if (temp != null)
                turePoint.AddRange(temp.ToListVector3().ClearCrossPoint());
        }

        //组件的边界
        foreach (HouseComponent component in HouseHelper.House.GetCurrentComponents())
        {
            // All five vectors start at the UnInitVector3 sentinel. A component matched by none of
            // the branches leaves v at the sentinel, so the check below adds nothing for it.
            Vector3 v1 = Config3D.UnInitVector3, v2 = Config3D.UnInitVector3, v3 = Config3D.UnInitVector3, v4 = Config3D.UnInitVector3, v = Config3D.UnInitVector3;
            if (component.NeedCalculateBoundSize())
            {
                var temp = (component as BoundComponent);
                // v1 and v2 are the midpoints of bounds edges 1–2 and 0–3, and they serve only to
                // find the centre v; v3 and v4 are the points actually collected.
                v1 = (temp.bounds[2] + temp.bounds[1]) * 0.5f;
                v2 = (temp.bounds[3] + temp.bounds[0]) * 0.5f;
                v3 = temp.bounds[2];
                v4 = temp.bounds[3];
            }
            else if (component.Type == ComponentEnum.AirConditioning)
            {
                var temp = (component as BoundComponent);
                v1 = (temp.bounds[2] + temp.bounds[1]) * 0.5f;
                v2 = (temp.bounds[3] + temp.bounds[0]) * 0.5f;

                //空调内轮廓计算
                var wall = HouseHelper.House.FindCurrentLevelWall(temp.AlignId);
                // xz is Axis turned 90° in the ground plane. Bounds corners 2 and 3 are pulled
                // back along xz by the aligned wall's thickness, or by the default thickness when
                // no wall is found.
                var xz = new Vector3(-temp.Axis.z, 0, temp.Axis.x);
                if (wall != null)
                {
                    v3 = temp.bounds[2] - xz * wall.Tickness;
                    v4 = temp.bounds[3] - xz * wall.Tickness;
                }
                else
                {
                    v3 = temp.bounds[2] - xz * Config3D.WALL_TICKNESS;
                    v4 = temp.bounds[3] - xz * Config3D.WALL_TICKNESS;
                }

            }
            else if (component.Type == ComponentEnum.CurveWall)
            {
                var wall = component as CurveWall;
                v3 = wall.V1InsideWall(wall.Tickness);
                v4 = wall.V2InsideWall(wall.Tickness);
                v1 = wall.V1;
                v2 = wall.V2;
            }

            v = (v1 + v2) * 0.5f;
            if (!v.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
            {
                // This is a 2D segment from the component centre to its foot on the edge. If it
                // crosses any edge of any room's inner outline, the component's points are
                // skipped. The break leaves only the current room's loop, but the flag stays
                // false.
                var seg2 = new Segment2(seg.Project(v).ToVector2(), v.ToVector2());
                bool addTurePoints = true;
                //判断该点是否存在户型点内外层之间
                foreach (var item in HouseHelper.House.GetCurrentRooms())
                {
                    // startIndex trails j, so the pair (startIndex, j) visits every polygon edge,
                    // including the closing edge from the last vertex back to the first.
                    int startIndex = item.InPolygon.Length - 1;
                    for (int j = 0; j < item.InPolygon.Length; j++)
                    {
                        var line = new Segment2(item.InPolygon[startIndex].ToVector2(), item.InPolygon[j].ToVector2());
                        bool inLine = Intersection.FindSegment2Segment2(ref seg2, ref line, out _);
                        if (inLine)
                        {
                            addTurePoints = false;
                            break;
                        }
                        startIndex = j;

                    }
                }

                if (addTurePoints)
                {
                    turePoint.Add(v3);
                    turePoint.Add(v4);
                }
            }
        }

        var result = new Vector3[turePoint.Count];
        for (int i = 0; i < turePoint.Count; i++)
        {
            result[i] = seg.Project(turePoint[i]);
        }

        //这些点到轮廓直线的投影上
        var vectors = new List<Vector3>();
        for (int i = 0; i < result.Length; i++)
        {
            // The test segment runs from the projection to a spot 0.1 units in front of the
            // original point, toward the edge. A point survives only if this segment crosses no
            // room inner-outline edge.
            var dir = (result[i] - turePoint[i]).normalized; //从点到它对应的投影构成的方向
            var ray = new Ray(turePoint[i], dir);
            var point = ray.GetPoint(0.1f); //方向直线上某点
            var seg2 = new Segment2(result[i].ToVector2(), point.ToVector2());



            int lineCount = 0;
            //判断该点是否存在户型点内外层之间
            foreach (var item in HouseHelper.House.GetCurrentRooms())
            {
                int startIndex = item.InPolygon.Length - 1;
                for (int j = 0; j < item.InPolygon.Length; j++)
                {
                    var line = new Segment2(item.InPolygon[startIndex].ToVector2(), item.InPolygon[j].ToVector2());
                    if (Intersection.FindSegment2Segment2(ref seg2, ref line, out _))
                    {
                        lineCount++;
                        break;
                    }
                    startIndex = j;
                }
            }

            if (lineCount == 0)
            {
                var z = result[i].z;
                var x = result[i].x;
                //将固定轴限定在矩形边界中
                if (seg.Direction.IsParallel(Vector3.forward))
                {
                    z = Mathf.Clamp(z, srcMin.z, srcMax.z);
                }
                else
                {
                    x = Mathf.Clamp(x, srcMin.x, srcMax.x);
                }
                var vv = new Vector3(x, result[i].y, z);
                vectors.Add(vv);
            }
        }
        var points = vectors.ToArray();
        points.Sort();
        var retain = new List<Vector3>(points);
        // Walking backwards, a point is dropped when it lies within 0.05 of its sorted
        // predecessor. The comparison uses the sorted array rather than the thinned list, so 0,
        // 0.04 and 0.08 reduce to 0 alone. Removing from the back keeps earlier indices aligned.
        for (int i = retain.Count - 1; i > 0; i--)
        {
            var distance = Vector3.Distance(points[i], points[i - 1]);
            if (distance < 0.05f)
            {
                retain.RemoveAt(i);
            }
        }

        // The thinned points are returned in reverse of the sorted order.
        retain.Reverse();

        return retain.ToArray();
    }

    /// <summary>
    /// 绘制直线的点对: 包含一些绘制直线的点
    /// 
    ///            1 -    - - - - -              -     -
    ///  |              -   ||                -     |
    ///  |                 ||             -       |
    ///  |              _   -||        -     |
    ///              -     -||    -      |
    ///                       || -     |
    ///                         -     |
    ///                          -    |
    /// 2 ：                      -   | 转为->   -   - - -           -      _
    /// 3 : |     2                 - | 绘制直线   | -   |       -        |
    /// 4 :              -             -          |     -    _        _   _
    /// 5 :  |                         |               - -|           _
    /// 
    /// 思路：顺/逆 时针法，查找多边形边的下/上个点
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    protected Vector3[] CalculateDrawPoints(Vector3[] points, Vector3 crossDir)
    {
        // Fewer than two points yield an empty array, and CreateSizes and CreateDrawSizeLines both
        // skip it.
        if (points != null && points.Length > 1)
        {
            obliquePoints.Add(points);
            // Layout: [0] is the first point, [1] is the last point, and then each point k
            // contributes a (base, tip) pair at index 2+2k. Three points give 8 entries.
            var value = new List<Vector3>();
            value.Add(points[0]);
            value.Add(points[points.Length - 1]);

            // dir is crossDir turned 90°, which for this clockwise rectangle points inward toward
            // the plan. End points get a tick from 0.1 outside to 0.25 inside, and inner points
            // get a 0.15 tick starting on the point.
            var dir = new Vector3(crossDir.z, 0, -crossDir.x);

            for (int i = 0; i < points.Length; i++)
            {
                if (i == 0 || i == points.Length - 1)
                {
                    value.Add(points[i] - (dir * 0.1f));
                    value.Add(points[i] + dir * 0.25f);
                }
                else
                {
                    value.Add(points[i]);
                    value.Add(points[i] + dir * 0.15f);
                }
            }
            return value.ToArray();
        }
        return new Vector3[0];
    }


    /// <summary>
    /// 创建当前的所有尺寸
    /// </summary>
    protected void CreateSizes()
    {
        foreach (var item in sizes)
        {
            SizeHelper.Destroy(item.Key);
        }
        sizes.Clear();

        foreach (var item in drawSizePoints)
        {
            // Entries shorter than 6 come from edges with fewer than two points and get no labels.
            if (item.Length < 6)
            {
                continue;
            }
            else
            {
                // With n points (length 2n+2), the labels cover each consecutive gap: [0] to [4]
                // (the second point), [Length-4] (the second-to-last point) to [1], and the loop
                // covers the gaps between. For n=3 this gives [0]–[4] and [4]–[1], and the loop
                // does not run. With n=2, a single label spans [0] to [1].
                if (item.Length > 6)
                {
                    CreateSize(IDUtils.NewId().ToString(), item[0], item[4]);
                    CreateSize(IDUtils.NewId().ToString(), item[item.Length - 4], item[1]);
                }
                else
                {
                    CreateSize(IDUtils.NewId().ToString(), item[0], item[1]);
                }

                for (int i = 4; i < item.Length - 4; i += 2)
                {
                    CreateSize(IDUtils.NewId().ToString(), item[i], item[i + 2]);
                }
            }
        }


    }

    /// <summary>
    /// The label is registered under id before it is styled, and Dictionary.Add throws if that id
    /// is already present.
    /// </summary>
    private void CreateSize(string id, Vector3 v1, Vector3 v2)
    {
        sizes.Add(id, SizeHelper.Create(id, v1, v2, 0.1f, false));
        sizes[id].gameObject.layer = layer;
        sizes[id].color = Config3D.SizeColor;
        sizes[id].fontSize = Config3D.FONT_SIZE;
    }

    protected void CreateDrawSizeLines()
    {
        if (sizePointsLines != null)
        {
            foreach (var item in sizePointsLines)
            {
                Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(item.gameObject);
            }
            sizePointsLines.Clear();
        }

        // A fresh list replaces the old one after its lines have gone back to the pool.
        sizePointsLines = new List<LineRenderer>();

        LineRenderer line = null;

        foreach (var item in drawSizePoints)
        {
            // Each consecutive pair becomes one line. Pair 0 is the full run from the first to the
            // last point, and the remaining pairs are the ticks.
            for (int i = 0; i < item.Length - 1; i += 2)
            {
                line = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
                line.enabled = true;
                line.startWidth = line.endWidth = 0.015f;
                line.gameObject.layer = layer;
                line.material = Singleton<ResourcesHelper>.Instance.HouseSizeMat();
                line.loop = false;
                line.positionCount = 2;
                line.SetPosition(0, item[i]);
                line.SetPosition(1, item[i + 1]);
                sizePointsLines.Add(line);
            }
        }

        foreach (var item in obliquePoints)
        {

            // Only edges whose points run from first to last along +x or +z get slashes, drawn at
            // 45°; every other direction is skipped.
            var dir = (item[item.Length - 1] - item[0]).normalized;
            if (dir.EqualsWithEpsilonLower(Vector3.right, 0.001f))
            {
                dir = new Vector3(0.707f, 0, 0.707f);
            }
            else if (dir.EqualsWithEpsilonLower(Vector3.forward, 0.001f))
            {
                dir = new Vector3(-0.707f, 0, 0.707f);
            }
            else
            {
                continue;
            }

            for (int i = 0; i < item.Length; i++)
            {
                line = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
                line.enabled = true;
                line.startWidth = line.endWidth = 0.015f;
                line.gameObject.layer = layer;
                if (obliqueMat == null)
                {
                    obliqueMat = new Material(Singleton<ResourcesHelper>.Instance.HouseSizeMat());
                    obliqueMat.color = Color.black;
                }
                line.sharedMaterial = obliqueMat;
                line.loop = false;
                line.positionCount = 2;
                // Each slash is 0.1 long and centred on its point.
                line.SetPosition(0, item[i] + dir * 0.05f);
                line.SetPosition(1, item[i] - dir * 0.05f);
                sizePointsLines.Add(line);
            }
        }


    }
}
