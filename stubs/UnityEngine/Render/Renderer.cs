// Stand-in for the Unity engine (Renderer, MeshRenderer, LineRenderer): keeps materials, line points and widths; draws nothing; bounds come from the mesh or the points.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        [NonSerialized] private bool owned;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; owned = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); owned = false; }
        }

        // Like Unity, the first read of material(s) gives this renderer its own copies of the shared ones.
        public Material material
        {
            get { return materials[0]; }
            set { shared = new[] { value }; owned = true; }
        }

        public Material[] materials
        {
            get
            {
                if (shared.Length == 0)
                {
                    shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                    owned = true;
                }
                if (!owned)
                {
                    shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    owned = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); owned = true; }
        }

        public virtual Bounds bounds
        {
            get
            {
                MeshFilter f = Physics.Filter(this);
                return f != null && f.sharedMesh != null ? Physics.WorldBounds(transform, f.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            // An index out of range is silently ignored here, where Unity reports an error.
            if (index >= 0 && index < points.Length)
            {
                points[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < points.Length ? points[index] : Vector3.zero;
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        }

        public override Bounds bounds
        {
            get
            {
                // The box passes through the points alone; the line's widths do not widen it as
                // they do in Unity.
                if (points.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                var b = new Bounds(points[0], Vector3.zero);
                foreach (Vector3 p in points)
                {
                    b.Encapsulate(p);
                }
                return b;
            }
        }
    }
}
