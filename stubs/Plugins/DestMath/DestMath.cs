// Stand-in for Dest.Math: segments, lines, rays, polygons and the intersection/distance queries the app calls.
using UnityEngine;

namespace Dest.Math
{
    /// <summary>
    /// Segments are kept as a center, a unit direction and a half-length (Extent), with a zero
    /// direction when the endpoints coincide; Line3 and Ray2 normalize the direction they are
    /// given. The intersection queries work in these center and direction terms, using perp-dot
    /// products and a 1e-5 tolerance. FindRay2Polygon2 tests each edge of the copied vertex array
    /// as a segment, including the closing edge, and keeps the smallest non-negative ray parameter.
    /// </summary>
    public enum IntersectionTypes { Empty, Point, Segment }

    public struct Segment2
    {
        public Vector2 P0, P1, Center, Direction;
        public float Extent;

        public Segment2(Vector2 p0, Vector2 p1)
        {
            P0 = p0;
            P1 = p1;
            Center = (p0 + p1) * 0.5f;
            Extent = (p1 - p0).magnitude * 0.5f;
            Direction = Extent > 0f ? (p1 - p0) / (2f * Extent) : Vector2.zero;
        }

        public Vector2 Project(Vector2 point)
        {
            return Center + Mathf.Clamp(Vector2.Dot(point - Center, Direction), -Extent, Extent) * Direction;
        }

        public float DistanceTo(Vector2 point)
        {
            return (point - Project(point)).magnitude;
        }
    }

    public struct Segment3
    {
        public Vector3 P0, P1, Center, Direction;
        public float Extent;

        public Segment3(Vector3 p0, Vector3 p1)
        {
            P0 = p0;
            P1 = p1;
            Center = (p0 + p1) * 0.5f;
            Extent = (p1 - p0).magnitude * 0.5f;
            Direction = Extent > 0f ? (p1 - p0) / (2f * Extent) : Vector3.zero;
        }

        public Vector3 Project(Vector3 point)
        {
            return Center + Mathf.Clamp(Vector3.Dot(point - Center, Direction), -Extent, Extent) * Direction;
        }

        public float DistanceTo(Vector3 point)
        {
            return (point - Project(point)).magnitude;
        }
    }

    public struct Line3
    {
        public Vector3 Center, Direction;

        public Line3(Vector3 center, Vector3 direction)
        {
            Center = center;
            Direction = direction.normalized;
        }

        public static Line3 CreateFromTwoPoints(Vector3 p0, Vector3 p1)
        {
            return new Line3(p0, p1 - p0);
        }

        public Vector3 Project(Vector3 point)
        {
            return Center + Vector3.Dot(point - Center, Direction) * Direction;
        }
    }

    public struct Ray2
    {
        public Vector2 Center, Direction;

        public Ray2(Vector2 center, Vector2 direction)
        {
            Center = center;
            Direction = direction.normalized;
        }
    }

    public class Polygon2
    {
        internal readonly Vector2[] vertices;

        public Polygon2(Vector2[] vertices)
        {
            this.vertices = (Vector2[])vertices.Clone();
        }

        // Every turn goes the same way (turns within threshold count as straight) and the outline winds once.
        public bool IsConvex(float threshold)
        {
            int n = vertices.Length, sign = 0;
            if (n < 3)
            {
                return false;
            }
            float turning = 0f;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = vertices[(i + 1) % n] - vertices[i], b = vertices[(i + 2) % n] - vertices[(i + 1) % n];
                float cross = Intersection.DotPerp(a, b);
                if (cross > threshold || cross < -threshold)
                {
                    if (sign * cross < 0f)
                    {
                        return false;
                    }
                    sign = cross > 0f ? 1 : -1;
                }
                turning += Mathf.Atan2(cross, Vector2.Dot(a, b));
            }
            return Mathf.Abs(Mathf.Abs(turning) - 2f * Mathf.PI) < 1e-3f;
        }
    }

    public struct Segment2Segment2Intr
    {
        public IntersectionTypes IntersectionType;
        public Vector2 Point0, Point1;
    }

    public struct Ray2Polygon2Intr
    {
        public IntersectionTypes IntersectionType;
        public Vector2 Point0;
    }

    public static class Intersection
    {
        const float Eps = 1e-5f;

        internal static float DotPerp(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        public static bool FindSegment2Segment2(ref Segment2 segment0, ref Segment2 segment1, out Segment2Segment2Intr info)
        {
            info = new Segment2Segment2Intr();
            Segment2 s0 = segment0, s1 = segment1;
            if (s0.Extent <= Eps || s1.Extent <= Eps)
            {
                Vector2 p = s0.Extent <= Eps ? s0.Center : s1.Center;
                if ((s0.Extent <= Eps ? s1 : s0).DistanceTo(p) <= Eps)
                {
                    info.IntersectionType = IntersectionTypes.Point;
                    info.Point0 = p;
                }
                return info.IntersectionType != IntersectionTypes.Empty;
            }
            Vector2 diff = s1.Center - s0.Center;
            float dp = DotPerp(s0.Direction, s1.Direction);
            if (Mathf.Abs(dp) > Eps)
            {
                float t0 = DotPerp(diff, s1.Direction) / dp, t1 = DotPerp(diff, s0.Direction) / dp;
                if (Mathf.Abs(t0) <= s0.Extent + Eps && Mathf.Abs(t1) <= s1.Extent + Eps)
                {
                    info.IntersectionType = IntersectionTypes.Point;
                    info.Point0 = s0.Center + t0 * s0.Direction;
                }
            }
            else if (Mathf.Abs(DotPerp(diff, s0.Direction)) <= Eps)
            {
                float t = Vector2.Dot(diff, s0.Direction);
                float lo = Mathf.Max(-s0.Extent, t - s1.Extent), hi = Mathf.Min(s0.Extent, t + s1.Extent);
                if (hi - lo > Eps)
                {
                    info.IntersectionType = IntersectionTypes.Segment;
                    info.Point0 = s0.Center + lo * s0.Direction;
                    info.Point1 = s0.Center + hi * s0.Direction;
                }
                else if (hi - lo >= -Eps)
                {
                    info.IntersectionType = IntersectionTypes.Point;
                    info.Point0 = s0.Center + (lo + hi) * 0.5f * s0.Direction;
                }
            }
            return info.IntersectionType != IntersectionTypes.Empty;
        }

        // Point0 is the polygon boundary point nearest to the ray's origin along the ray.
        public static bool FindRay2Polygon2(ref Ray2 ray, Polygon2 polygon, out Ray2Polygon2Intr info)
        {
            info = new Ray2Polygon2Intr();
            Vector2[] v = polygon.vertices;
            float best = float.MaxValue;
            for (int i = 0; i < v.Length; i++)
            {
                Segment2 s = new Segment2(v[i], v[(i + 1) % v.Length]);
                Vector2 diff = s.Center - ray.Center;
                float dp = DotPerp(ray.Direction, s.Direction), t = float.MaxValue;
                if (Mathf.Abs(dp) > Eps)
                {
                    float u = DotPerp(diff, ray.Direction) / dp;
                    if (Mathf.Abs(u) <= s.Extent + Eps)
                    {
                        t = DotPerp(diff, s.Direction) / dp;
                    }
                }
                else if (Mathf.Abs(DotPerp(diff, ray.Direction)) <= Eps)
                {
                    float c = Vector2.Dot(diff, ray.Direction), e = s.Extent * Mathf.Abs(Vector2.Dot(s.Direction, ray.Direction));
                    t = c + e < -Eps ? float.MaxValue : Mathf.Max(0f, c - e);
                }
                if (t >= -Eps && t < best)
                {
                    best = Mathf.Max(0f, t);
                }
            }
            if (best < float.MaxValue)
            {
                info.IntersectionType = IntersectionTypes.Point;
                info.Point0 = ray.Center + best * ray.Direction;
            }
            return info.IntersectionType != IntersectionTypes.Empty;
        }
    }

    public static class Distance
    {
        public static float Point2Segment2(ref Vector2 point, ref Segment2 segment)
        {
            return segment.DistanceTo(point);
        }

        public static float Point3Segment3(ref Vector3 point, ref Segment3 segment)
        {
            return segment.DistanceTo(point);
        }
    }
}
