/*
 * Core Poly2Tri types: orientation results, the contract a shape implements to be triangulated,
 * and the algorithm and mode selectors.
 */
using System.Collections.Generic;

namespace Poly2Tri
{
    public enum Orientation
    {
        CW = 0,
        CCW = 1,
        Collinear = 2,
    }

    /// <summary>
    /// Implementers expose their input points and collect output triangles, and Prepare receives
    /// the TriangulationContext.
    /// </summary>
    public interface Triangulatable
    {
        void Prepare(TriangulationContext tcx);
        IList<TriangulationPoint> Points { get; }
        IList<DelaunayTriangle> Triangles { get; }
        void AddTriangle(DelaunayTriangle t);
        void AddTriangles(IEnumerable<DelaunayTriangle> list);
        void ClearTriangles();
        TriangulationMode TriangulationMode { get; }
    }

    public enum TriangulationAlgorithm
    {
        DTSweep = 0,
    }

    public enum TriangulationMode
    {
        Unconstrained = 0,
        Constrained = 1,
        Polygon = 2,
    }
}
