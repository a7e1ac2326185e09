// Stand-in for the Unity engine (Mesh, MeshFilter, CombineInstance): keeps the geometry, recomputes bounds and normals, and combines meshes through their matrices.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];
        private Vector2[] uvs = new Vector2[0];
        private List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { norms = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        }

        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] s in subMeshes)
                {
                    all.AddRange(s);
                }
                return all.ToArray();
            }
            set
            {
                // Indices are taken as given here, where Unity rejects triangles that point past
                // the vertex array with an error; an out-of-range index only fails later, when
                // RecalculateNormals reads it.
                subMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value) subMeshes.Add(new int[0]);
                if (value >= 0 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        /// <summary>
        /// keepVertexLayout is ignored, so everything is cleared either way.
        /// </summary>
        public void Clear(bool keepVertexLayout) => Clear();

        public void Clear()
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            uvs = new Vector2[0];
            subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (int[] tris in subMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            norms = n;
        }

        /// <summary>
        /// Does nothing: in Unity a true markNoLongerReadable makes the mesh data unreadable from
        /// scripts afterwards, but here vertices and triangles stay readable.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var v = new List<Vector3>();
            var n = new List<Vector3>();
            var t = new List<Vector2>();
            var subs = new List<int[]>();
            var merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null)
                {
                    continue;
                }
                int offset = v.Count;
                foreach (Vector3 p in m.verts)
                {
                    v.Add(useMatrices ? ci.transform.MultiplyPoint(p) : p);
                }
                for (int i = 0; i < m.verts.Length; i++)
                {
                    Vector3 nn = i < m.norms.Length ? m.norms[i] : Vector3.zero;
                    n.Add(useMatrices ? (ci.transform.MultiplyPoint(nn) - ci.transform.MultiplyPoint(Vector3.zero)).normalized : nn);
                    t.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
                }
                int[] src = ci.subMeshIndex < m.subMeshes.Count ? m.subMeshes[ci.subMeshIndex] : new int[0];
                var tris = new int[src.Length];
                for (int i = 0; i < src.Length; i++)
                {
                    tris[i] = src[i] + offset;
                }
                if (mergeSubMeshes)
                {
                    merged.AddRange(tris);
                }
                else
                {
                    subs.Add(tris);
                }
            }
            verts = v.ToArray();
            norms = n.ToArray();
            uvs = t.ToArray();
            subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
            if (subMeshes.Count == 0)
            {
                subMeshes.Add(new int[0]);
            }
            RecalculateBounds();
        }

        internal Mesh Copy()
        {
            return new Mesh { verts = verts, norms = norms, uvs = uvs, subMeshes = new List<int[]>(subMeshes), bounds = bounds, name = name + " Instance" };
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh shared;
        [NonSerialized] private bool owned;

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; owned = false; }
        }

        // Like Unity, the first read of mesh gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (shared == null)
                {
                    shared = new Mesh();
                    owned = true;
                }
                else if (!owned)
                {
                    shared = shared.Copy();
                    owned = true;
                }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }
}
