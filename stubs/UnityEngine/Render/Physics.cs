// Stand-in for the Unity engine (Collider, Physics, LayerMask): colliders are their world bounds, and raycasts test those boxes, nearest first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public sealed class MeshCollider : Collider
    {
        private Mesh mesh;
        private bool set;

        // Added to an object, a MeshCollider takes the MeshFilter's mesh, as in Unity.
        public Mesh sharedMesh
        {
            get
            {
                if (set) return mesh;
                MeshFilter f = Physics.Filter(this);
                return f != null ? f.sharedMesh : null;
            }
            set { mesh = value; set = true; }
        }

        public override Bounds bounds
        {
            get
            {
                Mesh m = sharedMesh;
                // Raycasts test this world box around the mesh, not its triangles as Unity's
                // MeshCollider does, so a ray can hit empty space inside the box.
                return m != null ? Physics.WorldBounds(transform, m.bounds) : base.bounds;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        private Vector3? c, s;

        // Added to an object, a BoxCollider fits the MeshFilter's mesh, as in Unity.
        private Bounds Fit
        {
            get
            {
                MeshFilter f = Physics.Filter(this);
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
            }
        }

        public Vector3 center
        {
            get { return c ?? Fit.center; }
            set { c = value; }
        }

        public Vector3 size
        {
            get { return s ?? Fit.size; }
            set { s = value; }
        }

        public override Bounds bounds
        {
            get { return Physics.WorldBounds(transform, new Bounds(center, size)); }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            // The sphere is tested as the cube around it, unlike Unity, so rays past its rounded
            // edges still hit.
            get { return Physics.WorldBounds(transform, new Bounds(center, Vector3.one * (2f * radius))); }
        }
    }

    public sealed class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            // Moves freely through everything, while Unity's Move collides, slides and returns
            // collision flags.
            transform.position += motion;
        }

        public override Bounds bounds
        {
            // A fixed 1×2×1 box around the pivot, with no height, radius or center settings as
            // Unity has.
            get { return Physics.WorldBounds(transform, new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f))); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.Live())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component comp in go.ComponentList)
                {
                    if (comp is Collider c && c.enabled && Slab(ray, c.bounds, out float t, out Vector3 normal) && t <= maxDistance)
                    {
                        hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t), normal = normal, distance = t });
                    }
                }
            }
            // Unity's RaycastAll returns hits in no set order; this stub sorts them nearest first,
            // so code that takes hits[0] as the nearest works here but not reliably in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Ray against an axis-aligned box: the entry distance and the face normal there; a ray that starts inside misses, as in Unity.
        private static bool Slab(Ray ray, Bounds b, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 lv = b.center - b.size * 0.5f, hv = b.center + b.size * 0.5f;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { lv.x, lv.y, lv.z }, hi = { hv.x, hv.y, hv.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    float s = d[i] > 0 ? -1f : 1f;
                    normal = i == 0 ? new Vector3(s, 0, 0) : i == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin;
            return tmin >= 0f;
        }

        // The object's MeshFilter, if it has one (GetComponent would make one on a placeholder).
        internal static MeshFilter Filter(Component c)
        {
            MeshFilter[] f = c.GetComponents<MeshFilter>();
            return f.Length > 0 ? f[0] : null;
        }

        // The world box around a local box seen through a transform.
        internal static Bounds WorldBounds(Transform tr, Bounds local)
        {
            Vector3 e = local.size * 0.5f;
            var b = new Bounds(tr.TransformPoint(local.center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                b.Encapsulate(tr.TransformPoint(local.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            }
            return b;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this table; in Unity they come from the project's layer
        /// settings.
        /// </summary>
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "2D", "LittleMap", "Ground", "OutWallLayer", "Screenshot", "3DComponet", "Over", "Move", "Handpainted", "Build", "Paving"
        };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(Names, layerName);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int v)
        {
            return new LayerMask { value = v };
        }
    }
}
