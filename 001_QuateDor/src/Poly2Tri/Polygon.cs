using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    public class TriangulationPoint
    {
        public double X;
        public double Y;
        public int TIndex;
        public string Tid;
        public bool TUse;

        public TriangulationPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public float Xf { get { return (float)X; } }
        public float Yf { get { return (float)Y; } }
    }

    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y, int index) : base(x, y)
        {
            TIndex = index;
        }

        public PolygonPoint(double x, double y, int index, string tid, bool tuse) : this(x, y, index)
        {
            Tid = tid;
            TUse = tuse;
        }
    }

    public class DelaunayTriangle
    {
        public readonly TriangulationPoint[] Points;

        public DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            Points = new[] { a, b, c };
        }
    }

    public class PointOnEdgeException : Exception
    {
        public PointOnEdgeException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A ring of points with optional holes; Holes stays null until the first AddHole.
    /// </summary>
    public class Polygon : Triangulatable
    {
        readonly List<TriangulationPoint> _points = new List<TriangulationPoint>();
        readonly List<DelaunayTriangle> _triangles = new List<DelaunayTriangle>();
        public List<Polygon> Holes;

        public Polygon(IList<PolygonPoint> points)
        {
            _points.AddRange(points);
            // A closing point equal to the first one is dropped.
            if (_points.Count > 1 && _points[0].X == _points[_points.Count - 1].X && _points[0].Y == _points[_points.Count - 1].Y)
            {
                _points.RemoveAt(_points.Count - 1);
            }
        }

        public IList<TriangulationPoint> Points { get { return _points; } }
        public IList<DelaunayTriangle> Triangles { get { return _triangles; } }
        public TriangulationMode TriangulationMode { get { return TriangulationMode.Polygon; } }

        public void AddHole(Polygon poly)
        {
            if (Holes == null)
            {
                Holes = new List<Polygon>();
            }
            Holes.Add(poly);
        }

        public void Prepare(TriangulationContext tcx)
        {
            ClearTriangles();
            tcx.Rings.Add(_points);
            if (Holes != null)
            {
                foreach (var hole in Holes)
                {
                    tcx.Rings.Add(hole._points);
                }
            }
        }

        public void AddTriangle(DelaunayTriangle t)
        {
            _triangles.Add(t);
        }

        public void AddTriangles(IEnumerable<DelaunayTriangle> list)
        {
            _triangles.AddRange(list);
        }

        public void ClearTriangles()
        {
            _triangles.Clear();
        }
    }
}
