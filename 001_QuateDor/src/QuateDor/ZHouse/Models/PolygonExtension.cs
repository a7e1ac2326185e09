/*
 * Turns a polygon already triangulated by Poly2Tri into flat mesh arrays. A dictionary keyed by
 * TriangulationPoint gives each distinct point one vertex, so corners shared by triangles are
 * reused. For example, two triangles sharing an edge give 4 vertices and 6 indices.
 */
using System.Collections.Generic;
using Poly2Tri;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public static class PolygonExtension
    {
        /// <summary>
        /// 已三角化（P2T.Triangulate）的多边形转成网格数据：顶点取三角形的点，三角形按从上往下看为正面的顺序
        /// </summary>
        public static void Build(this Polygon polygon, out Vector2[] vertices, out int[] indices)
        {
            var index = new Dictionary<TriangulationPoint, int>();
            var points = new List<Vector2>();
            var triangles = new List<int>();
            foreach (DelaunayTriangle triangle in polygon.Triangles)
            {
                // Reading the corners as 2, 1, 0 reverses Poly2Tri's order, which gives the
                // face-up winding the summary above describes.
                for (int i = 2; i >= 0; i--)
                {
                    TriangulationPoint p = triangle.Points[i];
                    int n;
                    if (!index.TryGetValue(p, out n))
                    {
                        n = points.Count;
                        index.Add(p, n);
                        points.Add(new Vector2(p.Xf, p.Yf));
                    }
                    triangles.Add(n);
                }
            }
            vertices = points.ToArray();
            indices = triangles.ToArray();
        }
    }
}
