// Stand-in for the Unity engine (UI/Events/Input): ScrollRect, moving its content by drags and by normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content, m_Viewport;
        Vector2 dragStart, contentStart;
        Vector2? prevPosition;
        bool dragging;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        // Without a set reference, Unity's scroll view layout (Viewport/Content) names them.
        public RectTransform content
        {
            get => m_Content != null ? m_Content : (m_Content = transform.Find("Viewport/Content")?.GetComponent<RectTransform>());
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport != null ? m_Viewport : (m_Viewport = transform.Find("Viewport")?.GetComponent<RectTransform>());
            set => m_Viewport = value;
        }

        RectTransform viewRect => viewport != null ? viewport : GetComponent<RectTransform>();

        /// <summary>
        /// Only a getter here, unlike Unity, where normalizedPosition can also be set to move both
        /// axes at once.
        /// </summary>
        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        // The view's and the content's lower edge and length along an axis, in the view's local space.
        void Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect v = viewRect.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin;
            viewSize = axis == 0 ? v.width : v.height;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Matrix4x4 m = viewRect.worldToLocalMatrix;
            Vector3 a = m.MultiplyPoint(corners[0]), b = m.MultiplyPoint(corners[2]);
            float ca = axis == 0 ? a.x : a.y, cb = axis == 0 ? b.x : b.y;
            contentMin = Mathf.Min(ca, cb);
            contentSize = Mathf.Abs(cb - ca);
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            float offset = viewMin - value * (contentSize - viewSize) - contentMin;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x += offset; else p.y += offset;
            content.localPosition = p;
        }

        bool LocalPoint(PointerEventData e, out Vector2 local)
        {
            Canvas c = GetComponentInParent<Canvas>();
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, e.position, c != null ? c.rootCanvas.worldCamera : null, out local);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here, and the component is not checked for being
            // active; Unity's ScrollRect drags only with the left button while it is active.
            if (content == null || !LocalPoint(eventData, out dragStart)) return;
            contentStart = content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !LocalPoint(eventData, out Vector2 local)) return;
            Vector2 p = contentStart + (local - dragStart);
            Vector2 now = content.anchoredPosition;
            content.anchoredPosition = new Vector2(horizontal ? p.x : now.x, vertical ? p.y : now.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;

        // Once let go, content beyond its ends comes back to them (where Unity's elastic movement settles),
        // and a moved content reports its new position.
        void LateUpdate()
        {
            if (content == null) return;
            for (int axis = 0; axis < 2 && !dragging; axis++)
            {
                float n = GetNormalized(axis);
                if ((axis == 0 ? horizontal : vertical) && (n < 0f || n > 1f)) SetNormalized(Mathf.Clamp01(n), axis);
            }
            Vector2 pos = content.anchoredPosition;
            if (prevPosition.HasValue && prevPosition.Value != pos) onValueChanged.Invoke(normalizedPosition);
            prevPosition = pos;
        }
    }
}
