/*
 * Triangulates a flat outline with the Poly2Tri library. Input points are projected onto the XZ
 * plane by dropping y, and each point is tagged with its position in the input. The polygon is
 * then triangulated. The results come back either as a vertex array with three entries per
 * triangle at y 0, or as an index array that refers back to the input points. Every public call
 * builds and triangulates a fresh Polygon, so repeated calls on the same outline repeat the work.
 */
using System.Collections.Generic;
using Poly2Tri;
using UnityEngine;

public class CreatePolygonByPoly2T : Singleton<CreatePolygonByPoly2T>
{
	public Vector3[] CreateVertices(Vector3[] list)
	{
		Polygon poly = CreatePPoint(list);
		return GetObjVertices(poly);
	}

	public Vector3[] CreateVertices(List<Vector3> list)
	{
		Polygon poly = CreatePPoint(list);
		return GetObjVertices(poly);
	}

	public int[] CreateTriangles(Vector3[] list)
	{
		Polygon poly = CreatePPoint(list);
		return GetObjTriangles(poly);
	}

	public int[] CreateTriangles(List<Vector3> list, bool up = true)
	{
		Polygon poly = CreatePPoint(list);
		return GetObjTriangles(poly, up);
	}

	public int[] CreateTriangles(Vector3[] list, bool up = true)
	{
		Polygon poly = CreatePPoint(list);
		return GetObjTriangles(poly, up);
	}

	public Polygon CreatePPoint(Vector3[] list)
	{
		List<PolygonPoint> list2 = new List<PolygonPoint>();
		for (int i = 0; i < list.Length; i++)
		{
			// Unity's z becomes Poly2Tri's y. The index i travels with the point so
			// GetObjTriangles can return it as TIndex.
			list2.Add(new PolygonPoint(list[i].x, list[i].z, i));
		}
		return new Polygon(list2);
	}

	public Polygon CreatePPoint(List<Vector3> list)
	{
		List<PolygonPoint> list2 = new List<PolygonPoint>();
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(new PolygonPoint(list[i].x, list[i].z, i));
		}
		return new Polygon(list2);
	}

	public Vector3[] GetObjVertices(Polygon poly)
	{
		P2T.Triangulate(poly);
		List<Vector3> list = new List<Vector3>();
		// Vertices are emitted in point order 2,1,0 for each triangle, so consecutive triples of
		// the returned array form one triangle each.
		foreach (DelaunayTriangle triangle in poly.Triangles)
		{
			list.Add(new Vector3(triangle.Points[2].Xf, 0f, triangle.Points[2].Yf));
			list.Add(new Vector3(triangle.Points[1].Xf, 0f, triangle.Points[1].Yf));
			list.Add(new Vector3(triangle.Points[0].Xf, 0f, triangle.Points[0].Yf));
		}
		return list.ToArray();
	}

	public int[] GetObjTriangles(Polygon poly, bool up = true)
	{
		P2T.Triangulate(poly);
		List<int> list = new List<int>();
		foreach (DelaunayTriangle triangle in poly.Triangles)
		{
			// The up flag only reverses each triangle's index order, which flips its winding and
			// so its facing. Input points 4, 7 and 9 give 9,7,4 when up is true and 4,7,9 when it
			// is false.
			if (up)
			{
				list.Add(triangle.Points[2].TIndex);
				list.Add(triangle.Points[1].TIndex);
				list.Add(triangle.Points[0].TIndex);
			}
			else
			{
				list.Add(triangle.Points[0].TIndex);
				list.Add(triangle.Points[1].TIndex);
				list.Add(triangle.Points[2].TIndex);
			}
		}
		return list.ToArray();
	}
}
