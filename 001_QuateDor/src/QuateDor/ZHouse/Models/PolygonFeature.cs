/*
 * Represents a 2D polygon as an ordered Vector2 array that closes implicitly from the last point
 * to the first. It provides gizmo drawing, translation, Clipper-based union and difference, and
 * per-edge offsetting. Union and Diff share one pipeline: collect every point to size a scale
 * factor, move the coordinates onto ClipperLib's integer grid, run the Boolean operation, then map
 * each result path back through PolygonFromClipperPath. The offset methods walk the vertices with
 * a trailing prev index and intersect the two shifted edges that meet at each vertex. They return
 * a new polygon or a dictionary and leave points untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class PolygonFeature
    {
        /// <summary>
        /// Axis-aligned box filled by CalculateBounds. Width and height are derived from the
        /// extremes, so they come out negative if no point was seen.
        /// </summary>
        private struct Rect
        {
            public float xMin;
            public float yMin;
            public float xMax;
            public float yMax;

            public float width
            {
                get { return xMax - xMin; }
            }
            public float height
            {
                get { return yMax - yMin; }
            }
        }

        /// <summary>
        /// Default factor from float coordinates to Clipper integers, keeping six decimal places.
        /// Union and Diff lower it when the extent of the points would overflow int.
        /// </summary>
        private static float clipperScale = 1000000f;
        /// <summary>
        /// Vertices in order. No closing duplicate is needed, because drawing and offsetting wrap
        /// from the last point back to the first.
        /// </summary>
        public Vector2[] points;
        private Rect bounds;

        public PolygonFeature(Vector2[] points)
        {
            this.points = points;
        }

        public void OnDrawGizmos(Color color)
        {
            // Fewer than three points draws nothing. The loop draws consecutive edges, and the
            // last call closes the outline from the final point back to the first.
            if (points.Length > 2)
            {
                UnityEngine.Gizmos.color = color;
                for (int i = 0; i < points.Length - 1; i++)
                {
                    Gizmos.DrawLine(points[i].ToVector3(), points[i + 1].ToVector3());
                }
                Gizmos.DrawLine(points[0].ToVector3(), points[points.Length - 1].ToVector3());
            }
        }

        /// <summary>
        /// Merges every input polygon. Clipper's union under non-zero filling joins overlapping or
        /// nested shapes, and SimplifyPolygons then splits the output into simple polygons. Each
        /// result path, holes included, comes back as a plain PolygonFeature with nothing marking
        /// it as a hole.
        /// </summary>
        public static List<PolygonFeature> Union(List<PolygonFeature> polygons)
        {
            List<Vector2> TotalPoints = new List<Vector2>();
            foreach (var eachPolygon in polygons)
            {
                TotalPoints.AddRange(eachPolygon.points);
            }
            var totalBounds = CalculateBounds(TotalPoints.ToArray());
            // The cap keeps the largest extent times scale within int.MaxValue. Width 3000 and
            // height 1200 give max 3000 and a cap of about 715,828, which replaces the default
            // 1,000,000. If all points coincide, max is 0, the cap divides to infinity, and the
            // default is kept.
            float max = Math.Max(totalBounds.width, totalBounds.height);
            float maxClipperScale = int.MaxValue / max;
            float scale = Math.Min(clipperScale, maxClipperScale);

            List<List<ClipperLib.IntPoint>> PolygonClipperPath = new List<List<ClipperLib.IntPoint>>();
            foreach (var eachPolygon in polygons)
            {
                List<ClipperLib.IntPoint> temppath = new List<ClipperLib.IntPoint>();
                EnumeratePoints(eachPolygon.points, delegate (Vector2 eachPoint)
                {
                    // Coordinates are multiplied by scale and turned into Clipper integer points.
                    // PolygonFromClipperPath divides by the same scale, so detail finer than
                    // 1/scale is lost on the round trip.
                    temppath.Add(new ClipperLib.IntPoint(eachPoint.x * scale, eachPoint.y * scale));
                });
                PolygonClipperPath.Add(temppath);
            }
            List<List<ClipperLib.IntPoint>> result = new List<List<ClipperLib.IntPoint>>();
            ClipperLib.Clipper c = new ClipperLib.Clipper();
            c.AddPaths(PolygonClipperPath, ClipperLib.PolyType.ptClip, true);
            c.Execute(ClipperLib.ClipType.ctUnion, result, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
            var ddd = new List<List<ClipperLib.IntPoint>>();
            // The union output goes through SimplifyPolygons with even-odd filling before
            // conversion. Diff has no such pass.
            ddd = ClipperLib.Clipper.SimplifyPolygons(result, ClipperLib.PolyFillType.pftEvenOdd);
            List<PolygonFeature> tempPolygons = new List<PolygonFeature>();
            for (int i = 0; i < ddd.Count; i++)
            {
                var path = ddd[i];
                var p = PolygonFromClipperPath(path, scale);
                tempPolygons.Add(p);
            }
            return tempPolygons;
        }

        /// <summary>
        /// Cuts every later polygon out of the first one. Index 0 becomes the Clipper subject and
        /// the rest are clip paths, combined as a difference under non-zero filling. The scale is
        /// still sized from all the polygons together, and a fully covered subject gives an empty
        /// list.
        /// </summary>
        public static List<PolygonFeature> Diff(List<PolygonFeature> polygons)
        {
            List<Vector2> TotalPoints = new List<Vector2>();
            foreach (var eachPolygon in polygons)
            {
                TotalPoints.AddRange(eachPolygon.points);
            }
            var totalBounds = CalculateBounds(TotalPoints.ToArray());
            float max = Math.Max(totalBounds.width, totalBounds.height);
            float maxClipperScale = int.MaxValue / max;
            float scale = Math.Min(clipperScale, maxClipperScale);

            List<List<ClipperLib.IntPoint>> PolygonClipperPath = new List<List<ClipperLib.IntPoint>>();
            List<List<ClipperLib.IntPoint>> PolygonCut = new List<List<ClipperLib.IntPoint>>();
            for (int i = 0; i < polygons.Count; i++)
            {
                List<ClipperLib.IntPoint> temppath = new List<ClipperLib.IntPoint>();
                EnumeratePoints(polygons[i].points, delegate (Vector2 eachPoint)
                {
                    temppath.Add(new ClipperLib.IntPoint(eachPoint.x * scale, eachPoint.y * scale));
                });
                // Only the first polygon is the shape being cut, so the order of the input list
                // decides the result.
                if (i == 0)
                {
                    PolygonCut.Add(temppath);
                }
                else
                {
                    PolygonClipperPath.Add(temppath);
                }
            }
            List<List<ClipperLib.IntPoint>> result = new List<List<ClipperLib.IntPoint>>();
            ClipperLib.Clipper c = new ClipperLib.Clipper();
            c.AddPaths(PolygonClipperPath, ClipperLib.PolyType.ptClip, true);
            c.AddPaths(PolygonCut, ClipperLib.PolyType.ptSubject, true);
            c.Execute(ClipperLib.ClipType.ctDifference, result, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
            List<PolygonFeature> tempPolygons = new List<PolygonFeature>();
            for (int i = 0; i < result.Count; i++)
            {
                var path = result[i];
                var p = PolygonFromClipperPath(path, scale);
                tempPolygons.Add(p);
            }
            return tempPolygons;
        }

        /// <summary>
        /// Returns a translated copy built from a new array, so the original points stay as they
        /// are.
        /// </summary>
        public PolygonFeature MovePolygon(Vector2 dir)
        {
            var newpoints = new Vector2[points.Length];
            for (int i = 0; i < newpoints.Length; i++)
            {
                newpoints[i] = points[i] + dir;
            }
            PolygonFeature newPolygonFeature = new PolygonFeature(newpoints);
            return newPolygonFeature;
        }

        /// <summary>
        /// 偏移
        /// </summary>
        public PolygonFeature OffsetPolygon(float[] offsets, bool curetype = false)
        {
            // Moves each edge sideways by its own distance. offsets[i] belongs to the edge from
            // points[i] to points[i + 1], and the last entry belongs to the closing edge back to
            // points[0]. Both offset vectors are left-hand normals of their edges in point order,
            // so a positive offset moves edges left, which is inward for a counter-clockwise
            // polygon.
            if (offsets == null || offsets.Length == 0)
            {
                return null;
            }
            if (offsets.Length != points.Length)
            {
                Debug.Log(string.Format("offsets.Length {0} != points.Length {1}", offsets.Length, points.Length));
                return null;
            }
            List<Vector2> tempPoints = new List<Vector2>();
            // prev starts at the last index so that vertex 0 pairs with the closing edge. It is
            // set to i at the end of each pass.
            int prev = points.Length - 1;
            for (int i = 0; i < points.Length; i++)
            {
                int next = (i + 1) % points.Length;
                // prevVector runs along the incoming edge (prev to i), and nextVector runs back
                // along the outgoing edge (next to i).
                Vector2 prevVector = (points[i] - points[prev]).normalized;

                Vector2 prevVOffsetVector = new Vector2(-prevVector.y, prevVector.x);

                Vector2 nextVector = (points[i] - points[next]).normalized;


                Vector2 nextVOffsetVector = new Vector2(nextVector.y, -nextVector.x);
                // A cross product treated as zero means both edges lie on one line, either
                // straight through the vertex or doubling back, so there is no single intersection
                // to use.
                float cross = prevVector.x * nextVector.y - prevVector.y * nextVector.x;
                if (cross.EqualsWithEpsilonLower(0))
                {
                    // With equal offsets on both sides, one shifted point suffices. Otherwise the
                    // vertex splits into two points, one on each shifted edge, so the result can
                    // have more vertices than the input.
                    if (offsets[prev].EqualsWithEpsilonLower(offsets[i]))
                    {
                        tempPoints.Add(points[i] + prevVOffsetVector * offsets[i]);
                    }
                    else
                    {
                        tempPoints.Add(points[i] + prevVOffsetVector * offsets[prev]);
                        tempPoints.Add(points[i] + nextVOffsetVector * offsets[i]);
                    }
                }
                else
                {
                    // These distances land the new vertex on both shifted edges at once. Stepping
                    // t along nextVector moves t times (nextVector · prevNormal) off the incoming
                    // edge, so dividing by that dot product reaches offsets[prev] exactly. For the
                    // square (0,0),(1,0),(1,1),(0,1) with offset 0.1 at vertex 0, both dot
                    // products are -1 and both distances are -0.1, which moves the vertex to (0.1,
                    // 0.1).
                    float prevDistance = offsets[prev] / (nextVector.x * prevVOffsetVector.x + nextVector.y * prevVOffsetVector.y);
                    float nextDistance = offsets[i] / (prevVector.x * nextVOffsetVector.x + prevVector.y * nextVOffsetVector.y);
                    // In cure mode, the first and last vertices are moved straight off their
                    // outgoing or incoming edge instead of being mitred. This applies only when
                    // their corner is not collinear.
                    if (curetype)
                    {
                        // cure
                        if (i == 0)
                        {
                            tempPoints.Add(points[i] + nextVOffsetVector * offsets[i]);
                        }
                        else if (i == points.Length - 1)
                        {
                            tempPoints.Add(points[i] + prevVOffsetVector * offsets[prev]);
                        }
                        else
                        {
                            tempPoints.Add(points[i] + prevVector * nextDistance + nextVector * prevDistance);
                        }
                    }
                    else
                    {
                        // natural
                        tempPoints.Add(points[i] + prevVector * nextDistance + nextVector * prevDistance);
                    }
                }
                prev = i;
            }
            PolygonFeature newPolygonFeature = new PolygonFeature(tempPoints.ToArray());
            return newPolygonFeature;
        }

        /// <summary>
        /// 偏移noclose
        /// </summary>
        public PolygonFeature OffsetPolygonNoClose(float[] offsets)
        {
            // Open-polyline version with one offset per segment, so offsets must have exactly
            // points.Length - 1 entries or null is returned. Endpoints move perpendicular to their
            // only segment, and interior vertices are intersected as in OffsetPolygon. The
            // wrap-around vectors computed at the first and last index are not used.
            if (offsets == null || offsets.Length == 0 || offsets.Length != (points.Length - 1))
            {
                return null;
            }
            List<Vector2> tempPoints = new List<Vector2>();
            int prev = points.Length - 1;
            for (int i = 0; i < points.Length; i++)
            {
                int next = (i + 1) % points.Length;
                Vector2 prevVector = (points[i] - points[prev]).normalized;
                Vector2 prevVOffsetVector = new Vector2(-prevVector.y, prevVector.x);

                Vector2 nextVector = (points[i] - points[next]).normalized;
                Vector2 nextVOffsetVector = new Vector2(nextVector.y, -nextVector.x);

                if (i == 0)
                {
                    tempPoints.Add(points[i] + nextVOffsetVector * offsets[i]);
                }
                else if (i == points.Length - 1)
                {
                    tempPoints.Add(points[i] + prevVOffsetVector * offsets[i - 1]);
                }
                else
                {
                    float cross = prevVector.x * nextVector.y - prevVector.y * nextVector.x;
                    if (cross.EqualsWithEpsilonLower(0))
                    {
                        if (offsets[prev] == offsets[i])
                        {
                            tempPoints.Add(points[i] + prevVOffsetVector * offsets[i]);
                        }
                        else
                        {
                            tempPoints.Add(points[i] + prevVOffsetVector * offsets[prev]);
                            tempPoints.Add(points[i] + nextVOffsetVector * offsets[i]);
                        }
                    }
                    else
                    {
                        float prevDistance = offsets[prev] / (nextVector.x * prevVOffsetVector.x + nextVector.y * prevVOffsetVector.y);
                        float nextDistance = offsets[i] / (prevVector.x * nextVOffsetVector.x + prevVector.y * nextVOffsetVector.y);
                        tempPoints.Add(points[i] + prevVector * nextDistance + nextVector * prevDistance);
                    }
                }
                prev = i;
            }
            PolygonFeature newPolygonFeature = new PolygonFeature(tempPoints.ToArray());
            return newPolygonFeature;
        }


        /// <summary>
        /// Uniform open-polyline offset: it fills one equal distance per segment and delegates to
        /// the array overload.
        /// </summary>
        public PolygonFeature OffsetPolygonNoClose(float offset)
        {
            float[] offsets = new float[points.Length - 1];
            for (int i = 0; i < offsets.Length; i++)
            {
                offsets[i] = offset;
            }
            return OffsetPolygonNoClose(offsets);
        }

        /// <summary>
        /// Computes the same open-polyline offsets as OffsetPolygonNoClose but keys each result by
        /// its original vertex. v1 holds the shifted point, and v2 is set only when a collinear
        /// vertex with unequal offsets splits in two. Dictionary.Add throws if the first or an
        /// interior point repeats an earlier one.
        /// </summary>
        public Dictionary<Vector2, Template2<Vector2>> TempOffsetPolygonNoClose(float[] offsets)
        {
            if (offsets == null || offsets.Length == 0 || offsets.Length != (points.Length - 1))
            {
                return null;
            }
            Dictionary<Vector2, Template2<Vector2>> tempPonits = new Dictionary<Vector2, Template2<Vector2>>();
            int prev = points.Length - 1;
            for (int i = 0; i < points.Length; i++)
            {
                int next = (i + 1) % points.Length;
                Vector2 prevVector = (points[i] - points[prev]).normalized;
                Vector2 prevVOffsetVector = new Vector2(-prevVector.y, prevVector.x);

                Vector2 nextVector = (points[i] - points[next]).normalized;
                Vector2 nextVOffsetVector = new Vector2(nextVector.y, -nextVector.x);

                if (i == 0)
                {
                    Template2<Vector2> tempTemplate = new Template2<Vector2>();
                    tempTemplate.v1 = points[i] + nextVOffsetVector * offsets[i];
                    tempPonits.Add(points[i], tempTemplate);
                }
                else if (i == points.Length - 1)
                {
                    Template2<Vector2> tempTemplate = new Template2<Vector2>();
                    tempTemplate.v1 = points[i] + prevVOffsetVector * offsets[i - 1];
                    // When the last point repeats an earlier one, such as a polyline ending at its
                    // start, the earlier entry is kept and this endpoint result is dropped.
                    if (!tempPonits.ContainsKey(points[i]))
                    {
                        tempPonits.Add(points[i], tempTemplate);
                    }
                }
                else
                {
                    float cross = prevVector.x * nextVector.y - prevVector.y * nextVector.x;
                    if (cross.EqualsWithEpsilonLower(0))
                    {
                        if (offsets[prev] == offsets[i])
                        {
                            Template2<Vector2> tempTemplate = new Template2<Vector2>();
                            tempTemplate.v1 = points[i] + prevVOffsetVector * offsets[i];
                            tempPonits.Add(points[i], tempTemplate);
                        }
                        else
                        {
                            Template2<Vector2> tempTemplate = new Template2<Vector2>();
                            tempTemplate.v1 = points[i] + prevVOffsetVector * offsets[prev];
                            tempTemplate.v2 = points[i] + nextVOffsetVector * offsets[i];
                            tempPonits.Add(points[i], tempTemplate);
                        }
                    }
                    else
                    {
                        float prevDistance = offsets[prev] / (nextVector.x * prevVOffsetVector.x + nextVector.y * prevVOffsetVector.y);
                        float nextDistance = offsets[i] / (prevVector.x * nextVOffsetVector.x + prevVector.y * nextVOffsetVector.y);
                        Template2<Vector2> tempTemplate = new Template2<Vector2>();
                        tempTemplate.v1 = points[i] + prevVector * nextDistance + nextVector * prevDistance;
                        tempPonits.Add(points[i], tempTemplate);
                    }
                }
                prev = i;
            }
            return tempPonits;
        }


        /// <summary>
        /// Uniform closed offset: one equal distance per edge, in natural (mitred) mode.
        /// </summary>
        public PolygonFeature OffsetPolygon(float offset)
        {
            float[] offsets = new float[points.Length];
            for (int i = 0; i < offsets.Length; i++)
            {
                offsets[i] = offset;
            }
            return OffsetPolygon(offsets);
        }

        /// <summary>
        /// Maps a Clipper path back to floats by dividing by the scale used to build it. It also
        /// reverses the vertex order, so the winding comes out opposite to Clipper's.
        /// </summary>
        private static PolygonFeature PolygonFromClipperPath(List<ClipperLib.IntPoint> path, float scale)
        {
            List<Vector2> tempVector2 = new List<Vector2>();
            for (int j = path.Count - 1; j >= 0; j--)
            {
                ClipperLib.IntPoint pathij = path[j];
                tempVector2.Add(new Vector2
                {
                    x = pathij.X / scale,
                    y = pathij.Y / scale
                });
            }
            PolygonFeature tempPolygon = new PolygonFeature(tempVector2.ToArray());
            return tempPolygon;
        }

        /// <summary>
        /// Starting from the extreme float values lets the first point set all four sides. top
        /// holds the largest y and bottom the smallest, and an empty array returns the starting
        /// values unchanged.
        /// </summary>
        private static Rect CalculateBounds(Vector2[] points)
        {
            float left = float.MaxValue;
            float right = float.MinValue;
            float top = float.MinValue;
            float bottom = float.MaxValue;
            EnumeratePoints(points, delegate (Vector2 eachPoint)
            {
                if (eachPoint.x < left)
                {
                    left = eachPoint.x;
                }
                if (eachPoint.x > right)
                {
                    right = eachPoint.x;
                }
                if (eachPoint.y < bottom)
                {
                    bottom = eachPoint.y;
                }
                if (eachPoint.y > top)
                {
                    top = eachPoint.y;
                }
            });
            return new Rect { xMin = left, yMin = bottom, xMax = right, yMax = top };
        }

        /// <summary>
        /// Calls action once per point in array order. Union, Diff and CalculateBounds use it to
        /// visit coordinates.
        /// </summary>
        private static void EnumeratePoints(Vector2[] points, Action<Vector2> action)
        {
            foreach (var eachPoint in points)
            {
                action(eachPoint);
            }
        }
    }
}
