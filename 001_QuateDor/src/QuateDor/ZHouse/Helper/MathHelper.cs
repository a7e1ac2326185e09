using Dest.Math;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;

namespace QuateDor.ZHouse.Helper
{
    /// <summary>
    /// 平面几何工具（XZ平面，y朝上）
    /// </summary>
    public static class MathHelper
    {
        public static Vector3 IgnoreYVector3(this Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }

        public static Vector2 IgnoreYAxis(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        public static Vector3 GetCenterPoint(Vector3 a, Vector3 b)
        {
            return (a + b) * 0.5f;
        }

        /// <summary>
        /// 点在线段ab上的投影，超出线段时取最近端点
        /// </summary>
        public static Vector3 ProjectPointOnLineSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f)
            {
                return a;
            }
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// <summary>
        /// 点p到线段ab的距离
        /// </summary>
        public static float PointToLine(Vector3 a, Vector3 b, Vector3 p)
        {
            return Vector3.Distance(p, ProjectPointOnLineSegment(a, b, p));
        }

        /// <summary>
        /// 点p到直线ab的距离
        /// </summary>
        public static float DisPoint2Line(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.magnitude;
            return len < 1e-6f ? Vector3.Distance(p, a) : Vector3.Cross(ab, p - a).magnitude / len;
        }

        public static float DistanceOfPointToVector(Vector3 a, Vector3 b, Vector3 p)
        {
            return DisPoint2Line(p, a, b);
        }

        /// <summary>
        /// 点p是否在线段ab上（XZ平面）
        /// </summary>
        public static bool PointInLineXZ(Vector3 a, Vector3 b, Vector3 p)
        {
            return PointToLine(IgnoreYVector3(a), IgnoreYVector3(b), IgnoreYVector3(p)) < MathUtils.Epsilon_Lower;
        }

        public static bool PointInPolygon(Vector3 p, Vector3[] polygon)
        {
            return polygon.PointInPolygon(p);
        }

        /// <summary>
        /// a到b的方向与x轴的夹角（XZ平面，逆时针为正，度）
        /// </summary>
        public static float GetAngle(Vector3 a, Vector3 b)
        {
            return Mathf.Atan2(b.z - a.z, b.x - a.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// from逆时针转到to的角度 [0,360)（XY平面）
        /// </summary>
        public static float Angle_360(Vector3 from, Vector3 to)
        {
            float angle = Vector3.Angle(from, to);
            return Vector3.Cross(from, to).z >= 0 ? angle : 360 - angle;
        }

        /// <summary>
        /// 水平多边形的UV：取世界XZ坐标
        /// </summary>
        public static Vector2[] PloygonUV(Vector3[] vertices)
        {
            var uv = new Vector2[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                uv[i] = IgnoreYAxis(vertices[i]);
            }
            return uv;
        }

        /// <summary>
        /// 线段ab与多边形边的交点中离a最近的，无交点时为Vector3.zero
        /// </summary>
        public static Vector3 GetLine2PolygonIntersectionPoint(Vector3 a, Vector3 b, Vector3[] polygon)
        {
            Segment2 edge;
            Vector3 point;
            return Intersect(a, b, polygon, out point, out edge) ? point : Vector3.zero;
        }

        /// <summary>
        /// 线段ab是否与多边形相交，edge为离a最近的相交边
        /// </summary>
        public static bool GetLine2PolygonIntersectionPoint(Vector3 a, Vector3 b, Vector3[] polygon, out Segment2 edge)
        {
            Vector3 point;
            return Intersect(a, b, polygon, out point, out edge);
        }

        private static bool Intersect(Vector3 a, Vector3 b, Vector3[] polygon, out Vector3 point, out Segment2 edge)
        {
            point = Vector3.zero;
            edge = new Segment2();
            float best = float.MaxValue;
            Vector2 p = IgnoreYAxis(a), d = IgnoreYAxis(b) - p;
            for (int i = 0; i < polygon.Length; i++)
            {
                Vector2 q = IgnoreYAxis(polygon[i]), e = IgnoreYAxis(polygon[(i + 1) % polygon.Length]) - q;
                float denom = d.x * e.y - d.y * e.x;
                if (Mathf.Abs(denom) < 1e-9f)
                {
                    continue;
                }
                Vector2 w = q - p;
                float t = (w.x * e.y - w.y * e.x) / denom;
                float u = (w.x * d.y - w.y * d.x) / denom;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && t < best)
                {
                    best = t;
                    point = a + (b - a) * t;
                    edge = new Segment2(q, q + e);
                }
            }
            return best <= 1;
        }
    }
}
