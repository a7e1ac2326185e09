/*
 * Builds quad, polygon and wall geometry on the XZ plane. GenVertices and GenWallPointOut offset a
 * segment sideways along its left normal. SetQuadMesh and SetPolygonMesh fill a Mesh passed by
 * ref, creating it when it is null. WeldJoins moves the ends of consecutive wall faces to the
 * point where their lines meet, so the corners close.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// 网格工具：四边形顶点按环绕顺序 0-1-2-3（从上往下看为顺时针），墙面点按 下a,下b,上a,上b 交叉顺序
/// </summary>
public static class MeshHelper
{
    public static int[] TriangleIndex(int start = 0)
    {
        // Triangles 0-1-2 and 0-2-3 counted from start. A start of 4 gives 4,5,6,4,6,7, for a
        // second quad in the same vertex array.
        return new[] { start, start + 1, start + 2, start, start + 2, start + 3 };
    }

    public static int[] TriangleIndexCross()
    {
        // For the crossed order low a, low b, high a, high b, this gives triangles 0-1-3 and
        // 0-3-2.
        return new[] { 0, 1, 3, 0, 3, 2 };
    }

    /// <summary>
    /// 以线段ab为中线、宽width的矩形
    /// </summary>
    public static Vector3[] GenVertices(Vector3 a, Vector3 b, float width)
    {
        Vector3 d = (b - a).normalized;
        // Left normal of d in XZ: d=(1,0,0) gives (0,0,1), so with width 2 the corners are
        // a+(0,0,1), b+(0,0,1), b-(0,0,1), a-(0,0,1).
        Vector3 n = new Vector3(-d.z, 0, d.x) * width * 0.5f;
        return new[] { a + n, b + n, b - n, a - n };
    }

    public static void SetQuadMesh(ref Mesh mesh, Vector3[] quad)
    {
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mesh.Clear();
        mesh.vertices = quad;
        mesh.triangles = TriangleIndex();
        // UVs follow the quad's corner order, so corner 0 takes the texture's top-left.
        mesh.uv = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    public static void SetPolygonMesh(ref Mesh mesh, Vector3[] polygon)
    {
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mesh.Clear();
        mesh.vertices = polygon;
        mesh.triangles = Singleton<CreatePolygonByPoly2T>.Instance.CreateTriangles(polygon, true);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// 线段ab向左侧（XZ平面）偏移offset后的墙面四点：下a,下b,上a,上b。a与b重合时用dir作线段方向
    /// </summary>
    public static WallPointOut[] GenWallPointOut(WallPointOut a, WallPointOut b, float height, float offset, Vector3 dir = default)
    {
        // Coincident a and b would give a zero direction, hence the dir fallback.
        Vector3 d = dir == Vector3.zero ? (b.Point - a.Point).normalized : dir.normalized;
        Vector3 n = new Vector3(-d.z, 0, d.x) * offset;
        Vector3 up = Vector3.up * height;
        return new[] { Copy(a, a.Point + n), Copy(b, b.Point + n), Copy(a, a.Point + n + up), Copy(b, b.Point + n + up) };
    }

    private static WallPointOut Copy(WallPointOut from, Vector3 point)
    {
        return new WallPointOut(point, from.P0, from.ComponenetId, from.VertexEnum);
    }

    /// <summary>
    /// 每stride个点为一段墙面，把前count个点中相邻两段的前rows对点线（0-1, 2-3 ...）在交点处接上，loop时首尾也接
    /// </summary>
    public static void WeldJoins(WallPointOut[] points, int stride, int count, bool loop, int rows)
    {
        int segments = Mathf.Min(count, points.Length) / stride;
        for (int s = 0; s < (loop ? segments : segments - 1); s++)
        {
            // With loop set, the last segment wraps to segment 0 through the modulo. Without it,
            // the loop stops one segment early so it never wraps.
            int i = s * stride, j = (s + 1) % segments * stride;
            for (int r = 0; r < rows * 2; r += 2)
            {
                Vector3 p0 = points[i + r].Point, p1 = points[i + r + 1].Point, q0 = points[j + r].Point, q1 = points[j + r + 1].Point;
                Vector3 d = p1 - p0, e = q1 - q0;
                float denom = d.x * e.z - d.z * e.x;
                // A 2D cross product near zero means parallel lines with no single meeting point,
                // so that pair of lines is left as it is.
                if (Mathf.Abs(denom) < 1e-9f)
                {
                    continue;
                }
                // Solves p0 + d·t = q0 + e·u in XZ for t. The height is taken from p1, so each row
                // keeps its own height.
                Vector3 x = p0 + d * (((q0.x - p0.x) * e.z - (q0.z - p0.z) * e.x) / denom);
                x.y = p1.y;
                // The end of this face's line and the start of the next face's line both move to
                // the meeting point.
                points[i + r + 1].Point = points[j + r].Point = x;
            }
        }
    }
}
