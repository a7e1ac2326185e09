/*
 * Triangulate gathers the rings through TriangulationContext and sets a tolerance from the
 * outline's size. It removes repeated points and sets each ring's winding, then rejects crossing
 * edges. Holes are bridged in from right to left, and ear clipping hands DelaunayTriangle objects
 * to the Triangulatable. Points are compared exactly by coordinates, while turn tests use the
 * tolerance, so nearly straight corners count as straight. Every failure is raised as a
 * PointOnEdgeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Poly2Tri
{
    /// <summary>
    /// Rings handed over by Triangulatable.Prepare: the outline first, then each hole.
    /// </summary>
    public class TriangulationContext
    {
        public readonly List<IList<TriangulationPoint>> Rings = new List<IList<TriangulationPoint>>();
        public Triangulatable Triangulatable { get; private set; }

        public void PrepareTriangulation(Triangulatable t)
        {
            Triangulatable = t;
            // Clearing lets a reused context start empty before Prepare fills Rings.
            Rings.Clear();
            t.Prepare(this);
        }
    }

    /// <summary>
    /// Triangulates a polygon with holes by ear clipping: the outline is made counter-clockwise,
    /// each hole clockwise and bridged into it from its rightmost point, then ears are cut off.
    /// Triangles come out counter-clockwise in (X, Y) and cover exactly the outline minus the holes.
    /// </summary>
    public static class P2T
    {
        [ThreadStatic]
        static double eps;

        public static void Triangulate(Triangulatable t)
        {
            var tcx = new TriangulationContext();
            tcx.PrepareTriangulation(t);
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in tcx.Rings[0])
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            double size = Math.Max(maxX - minX, maxY - minY);
            // Cross products are areas, so the tolerance scales with size squared: an outline 10
            // units across gives eps 1e-8.
            eps = 1e-10 * size * size;

            var ring = Ring(tcx.Rings[0], true);
            var holes = new List<List<TriangulationPoint>>();
            for (int i = 1; i < tcx.Rings.Count; i++)
            {
                var hole = Ring(tcx.Rings[i], false);
                // Holes with fewer than three points left after removing repeats are dropped,
                // since they enclose no area.
                if (hole.Count >= 3)
                {
                    holes.Add(hole);
                }
            }
            CheckEdges(ring, holes);
            // Holes go in descending order of their rightmost X. Any hole further right is then
            // already part of the ring, so the rightward ray from this hole meets that hole's
            // edges as ring edges.
            holes.Sort((a, b) => MaxX(b).X.CompareTo(MaxX(a).X));
            foreach (var hole in holes)
            {
                Bridge(ring, hole);
            }
            Clip(ring, t);
        }

        static double Cross(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            // Twice the signed area of abc, positive when c is left of ab. For example, a=(0,0),
            // b=(1,0) and c=(0,1) give 1.
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        static bool Same(TriangulationPoint a, TriangulationPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        static List<TriangulationPoint> Ring(IList<TriangulationPoint> points, bool ccw)
        {
            var ring = new List<TriangulationPoint>();
            foreach (var p in points)
            {
                // Skips a point equal to the previous one.
                if (ring.Count == 0 || !Same(ring[ring.Count - 1], p))
                {
                    ring.Add(p);
                }
            }
            // Drops closing points that repeat the first point.
            while (ring.Count > 1 && Same(ring[0], ring[ring.Count - 1]))
            {
                ring.RemoveAt(ring.Count - 1);
            }
            double area = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                var a = ring[i];
                var b = ring[(i + 1) % ring.Count];
                // Shoelace sum: the square (0,0),(1,0),(1,1),(0,1) gives 2, which is positive for
                // counter-clockwise. The ring is reversed when its winding differs from the one
                // asked for.
                area += a.X * b.Y - b.X * a.Y;
            }
            if (area > 0 != ccw)
            {
                ring.Reverse();
            }
            return ring;
        }

        static TriangulationPoint MaxX(List<TriangulationPoint> ring)
        {
            var m = ring[0];
            foreach (var p in ring)
            {
                if (p.X > m.X)
                {
                    m = p;
                }
            }
            return m;
        }

        static int Side(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            double v = Cross(a, b, c);
            // Values within eps of zero count as collinear.
            return v > eps ? 1 : v < -eps ? -1 : 0;
        }

        // Edges of the rings may meet only at shared end points; a point on another edge or a crossing throws.
        static void CheckEdges(List<TriangulationPoint> ring, List<List<TriangulationPoint>> holes)
        {
            var edges = new List<TriangulationPoint[]>();
            foreach (var r in new[] { ring }.Concat(holes))
            {
                for (int i = 0; i < r.Count; i++)
                {
                    edges.Add(new[] { r[i], r[(i + 1) % r.Count] });
                }
            }
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = i + 1; j < edges.Count; j++)
                {
                    TriangulationPoint a = edges[i][0], b = edges[i][1], c = edges[j][0], d = edges[j][1];
                    // Edges that share an end point are skipped, so adjacent edges and rings
                    // meeting at a vertex pass.
                    if (Same(a, c) || Same(a, d) || Same(b, c) || Same(b, d))
                    {
                        continue;
                    }
                    int o1 = Side(a, b, c), o2 = Side(a, b, d), o3 = Side(c, d, a), o4 = Side(c, d, b);
                    // Both ends of one edge lie strictly on one side of the other edge, so the
                    // edges cannot meet.
                    if (o1 * o2 > 0 || o3 * o4 > 0)
                    {
                        continue;
                    }
                    // Collinear edges pass only when their X or Y ranges do not overlap, meaning
                    // they lie apart on the same line.
                    if (o1 == 0 && o2 == 0 && (Math.Max(Math.Min(a.X, b.X), Math.Min(c.X, d.X)) > Math.Min(Math.Max(a.X, b.X), Math.Max(c.X, d.X))
                        || Math.Max(Math.Min(a.Y, b.Y), Math.Min(c.Y, d.Y)) > Math.Min(Math.Max(a.Y, b.Y), Math.Max(c.Y, d.Y))))
                    {
                        continue;
                    }
                    throw new PointOnEdgeException("Polygon edges cross or touch");
                }
            }
        }

        static bool InTriangle(TriangulationPoint p, TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            // For a counter-clockwise abc, points on an edge within eps count as inside.
            return Cross(a, b, p) >= -eps && Cross(b, c, p) >= -eps && Cross(c, a, p) >= -eps;
        }

        // Whether m lies inside the corner of the ring at index i.
        static bool InCone(List<TriangulationPoint> ring, int i, TriangulationPoint m)
        {
            var a = ring[(i + ring.Count - 1) % ring.Count];
            var b = ring[i];
            var c = ring[(i + 1) % ring.Count];
            // At a convex corner, m must be left of both edges. At a reflex corner, left of either
            // edge is enough.
            if (Cross(a, b, c) >= 0)
            {
                return Cross(a, b, m) > 0 && Cross(b, c, m) > 0;
            }
            return Cross(a, b, m) > 0 || Cross(b, c, m) > 0;
        }

        // Joins a clockwise hole to the ring through a cut from the hole's rightmost point to a visible ring point.
        static void Bridge(List<TriangulationPoint> ring, List<TriangulationPoint> hole)
        {
            var m = MaxX(hole);
            int n = ring.Count, pi = -1;
            double hitX = double.MaxValue;
            for (int i = 0; i < n; i++)
            {
                var a = ring[i];
                var b = ring[(i + 1) % n];
                // Only upward edges with a.Y ≤ m.Y ≤ b.Y are tested. On the counter-clockwise ring
                // these are the edges the rightward ray from m can leave through.
                if (a.Y > m.Y || b.Y < m.Y || a.Y == b.Y)
                {
                    continue;
                }
                // X where the edge meets the horizontal line through m. The nearest such X at or
                // right of m wins.
                double x = a.X + (m.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y);
                if (x >= m.X && x < hitX)
                {
                    hitX = x;
                    // An exact vertex hit takes that vertex. Otherwise the edge's end with the
                    // larger X is taken, as the first candidate to see m.
                    pi = x == a.X && a.Y == m.Y ? i : x == b.X && b.Y == m.Y ? (i + 1) % n : a.X > b.X ? i : (i + 1) % n;
                }
            }
            if (pi < 0)
            {
                throw new PointOnEdgeException("Hole outside the polygon");
            }
            // A point on the edge, used only as a corner of the visibility triangle.
            var hit = new TriangulationPoint(hitX, m.Y);
            var p = ring[pi];
            if (!Same(p, hit))
            {
                // A ring point inside the triangle (m, hit, p) would block the cut; take the one at the smallest angle.
                double best = double.MaxValue;
                // Ordered counter-clockwise, as InTriangle expects.
                var tri = Cross(m, hit, p) > 0 ? new[] { m, hit, p } : new[] { m, p, hit };
                for (int i = 0; i < n; i++)
                {
                    var r = ring[i];
                    if (r == p || !InTriangle(r, tri[0], tri[1], tri[2]) || Same(r, m))
                    {
                        continue;
                    }
                    // The angle from the ray at m. The smallest angle, then the smallest X, picks
                    // the blocking point that m sees.
                    double angle = Math.Atan2(Math.Abs(r.Y - m.Y), r.X - m.X);
                    if (angle < best || angle == best && r.X < ring[pi].X)
                    {
                        best = angle;
                        pi = i;
                    }
                }
            }
            // A point met twice in the ring (an earlier cut) is joined at the corner that faces m.
            for (int i = 0; i < n; i++)
            {
                if (Same(ring[i], ring[pi]) && InCone(ring, i, m))
                {
                    pi = i;
                    break;
                }
            }
            // The hole is walked from m all the way round back to m, then the ring point repeats:
            // ..., p, m, h1, ..., m, p, .... A 4-point hole inserts 6 points.
            int mi = hole.IndexOf(m);
            var cut = new List<TriangulationPoint>();
            for (int i = 0; i <= hole.Count; i++)
            {
                cut.Add(hole[(mi + i) % hole.Count]);
            }
            cut.Add(ring[pi]);
            ring.InsertRange(pi + 1, cut);
        }

        static void Clip(List<TriangulationPoint> ring, Triangulatable t)
        {
            int i = 0, tried = 0;
            while (ring.Count > 3)
            {
                int n = ring.Count;
                // Wraps i after removals shrink the ring.
                i %= n;
                var a = ring[(i + n - 1) % n];
                var b = ring[i];
                var c = ring[(i + 1) % n];
                // Only strictly convex corners with no other ring point inside are cut. Straight
                // corners wait.
                if (Cross(a, b, c) > eps && IsEar(ring, a, b, c))
                {
                    t.AddTriangle(new DelaunayTriangle(a, b, c));
                    ring.RemoveAt(i);
                    tried = 0;
                    continue;
                }
                i++;
                // tried counts the corners checked since the last cut. A full lap with no ear
                // triggers the fallback below.
                if (++tried < n)
                {
                    continue;
                }
                // No ear left: drop a point that lies on a straight line with its neighbours, or give up.
                int k = 0;
                // Finds a corner that is straight within eps. Removing it leaves the covered area
                // unchanged.
                while (k < n && Math.Abs(Cross(ring[(k + n - 1) % n], ring[k], ring[(k + 1) % n])) > eps)
                {
                    k++;
                }
                if (k == n)
                {
                    throw new PointOnEdgeException("Polygon edges cross or touch");
                }
                ring.RemoveAt(k);
                tried = 0;
            }
            // The last three points give a triangle only if they make a strict counter-clockwise
            // turn. A flat remainder adds nothing.
            if (ring.Count == 3 && Cross(ring[0], ring[1], ring[2]) > eps)
            {
                t.AddTriangle(new DelaunayTriangle(ring[0], ring[1], ring[2]));
            }
        }

        static bool IsEar(List<TriangulationPoint> ring, TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            foreach (var p in ring)
            {
                // Comparing by coordinates lets the bridge's repeats of a, b or c count as the
                // corner itself, not as points blocking the ear.
                if (!Same(p, a) && !Same(p, b) && !Same(p, c) && InTriangle(p, a, b, c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
