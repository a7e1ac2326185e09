// Stand-in for the Unity engine (UI/Events/Input): Canvas, CanvasGroup, RectOffset and RectTransformUtility's screen/rect math.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    // A root canvas covers the screen, scaled by its CanvasScaler, as Unity drives it: with a worldCamera it stands
    // 100 units in front of that camera and fills its view (screen space camera); without one it lies on the
    // screen plane, screen coordinates being world coordinates (overlay). A world space canvas stays where it is
    // put, its worldCamera being only the camera of its events.
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : MonoBehaviour
    {
        Camera m_Camera;
        bool cameraMade;

        const float planeDistance = 100f;

        // The canvas of a prefab stand-in gets the UI camera its prefab would have had.
        public Camera worldCamera
        {
            get
            {
                if (m_Camera == null && !cameraMade && gameObject.placeholder >= 0 && isRootCanvas)
                {
                    cameraMade = true;
                    m_Camera = new GameObject(name + " Camera").AddComponent<Camera>();
                    m_Camera.orthographic = true;
                }
                return m_Camera;
            }
            set => m_Camera = value;
        }

        internal bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        internal Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    foreach (Canvas c in t.GetComponents<Canvas>()) root = c;
                return root;
            }
        }

        void OnEnable() => Fit();
        void LateUpdate() => Fit();

        public RenderMode renderMode { get; set; }

        void Fit()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            UI.CanvasScaler[] scaler = GetComponents<UI.CanvasScaler>();
            float s = scaler.Length > 0 ? scaler[0].ScaleFor(Screen.width, Screen.height) : 1f;
            var rt = GetComponent<RectTransform>();
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            Camera cam = worldCamera;
            if (cam == null)
            {
                rt.localScale = new Vector3(s, s, s);
                rt.rotation = Quaternion.identity;
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                return;
            }
            float h = (cam.ViewportToWorldPoint(new Vector3(0.5f, 1f, planeDistance)) - cam.ViewportToWorldPoint(new Vector3(0.5f, 0f, planeDistance))).magnitude;
            float k = h * s / Screen.height;
            rt.localScale = new Vector3(k, k, k);
            rt.rotation = cam.transform.rotation;
            // A camera held under the canvas (the UI root's) moves with it: the canvas keeps its place.
            if (!cam.transform.IsChildOf(transform)) rt.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, planeDistance));
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public static class RectTransformUtility
    {
        static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float dist = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (dist < 0f) return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.worldToLocalMatrix.MultiplyPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        // Only pixel-perfect canvases snap to pixels; no canvas here is one, so the point stays as it is.
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) => point;
    }
}
