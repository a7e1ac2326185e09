// Stand-in for the Unity engine (Camera): keeps its settings, renders nothing, and converts between world, viewport and screen from the transform, the projection and the screen size.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        private Matrix4x4? customProjection;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        // The viewport rect clamped to [0,1], in pixels of the target texture or the screen.
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float x0 = Mathf.Clamp(r.x, 0f, 1f), y0 = Mathf.Clamp(r.y, 0f, 1f);
                float x1 = Mathf.Clamp(r.x + r.width, 0f, 1f), y1 = Mathf.Clamp(r.y + r.height, 0f, 1f);
                return new Rect(x0 * w, y0 * h, Math.Max(x1 - x0, 1e-6f) * w, Math.Max(y1 - y0, 1e-6f) * h);
            }
        }

        private float Aspect
        {
            get { Rect p = pixelRect; return p.width / p.height; }
        }

        private float TanHalfFov
        {
            get { return MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue)
                {
                    return customProjection.Value;
                }
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    return new Matrix4x4(new Vector4(1f / (orthographicSize * Aspect), 0, 0, 0), new Vector4(0, 1f / orthographicSize, 0, 0),
                        new Vector4(0, 0, -2f / (f - n), 0), new Vector4(0, 0, -(f + n) / (f - n), 1));
                }
                float t = TanHalfFov;
                return new Matrix4x4(new Vector4(1f / (Aspect * t), 0, 0, 0), new Vector4(0, 1f / t, 0, 0),
                    new Vector4(0, 0, -(f + n) / (f - n), -1), new Vector4(0, 0, -2f * f * n / (f - n), 0));
            }
            set { customProjection = value; }
        }

        /// <summary>
        /// This stub draws no scene. It only sets the target texture's fill to backgroundColor,
        /// even for Skybox clear flags. In Unity, Render draws the camera's view into its target.
        /// </summary>
        public void Render()
        {
            if (targetTexture != null && clearFlags != CameraClearFlags.Depth && clearFlags != CameraClearFlags.Nothing)
            {
                targetTexture.fill = backgroundColor;
            }
        }

        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            rect = other.rect;
            targetTexture = other.targetTexture;
            backgroundColor = other.backgroundColor;
            clearFlags = other.clearFlags;
            cullingMask = other.cullingMask;
            renderingPath = other.renderingPath;
            customProjection = other.customProjection;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        /// <summary>
        /// This conversion and the ones below are built from fieldOfView or orthographicSize and
        /// the transform, so a matrix set through projectionMatrix does not affect them. Unity's
        /// conversions use the camera's projection matrix.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float sx = orthographic ? orthographicSize * Aspect : TanHalfFov * Aspect * v.z;
            float sy = orthographic ? orthographicSize : TanHalfFov * v.z;
            Vector3 local = new Vector3((2f * v.x - 1f) * sx, (2f * v.y - 1f) * sy, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Quaternion r = transform.rotation;
            Vector3 local = new Quaternion(-r.x, -r.y, -r.z, r.w) * (w - transform.position);
            float sx = orthographic ? orthographicSize * Aspect : TanHalfFov * Aspect * local.z;
            float sy = orthographic ? orthographicSize : TanHalfFov * local.z;
            return new Vector3(local.x / sx * 0.5f + 0.5f, local.y / sy * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect r = pixelRect;
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Rect r = pixelRect;
            return ViewportPointToRay(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, 0f));
        }
    }
}
