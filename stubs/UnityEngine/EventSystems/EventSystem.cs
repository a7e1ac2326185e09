// Stand-in for the Unity engine (UI/Events/Input): EventSystem with a plain input module. Each frame the pointer
// (the first touch, which drives the mouse, or the mouse) is raycast against the UI, and down/up/click/drag go to
// the handlers hit; the player can also click an object directly.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        const float DragThreshold = 10f;

        GameObject selected, lastPress;
        PointerEventData pointer;
        bool pressed;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        void OnEnable()
        {
            if (current == null) current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        // The graphics that take raycasts and cover the point, topmost (drawn last) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var drawn = new List<Graphic>();
            foreach (GameObject root in GameObject.Live())
                if (root.transform.parent == null) Drawn(root.transform, drawn);
            for (int i = drawn.Count - 1; i >= 0; i--)
            {
                Graphic g = drawn[i];
                Canvas canvas = g.canvas;
                if (!g.raycastTarget || !g.isActiveAndEnabled || canvas == null || !canvas.isActiveAndEnabled) continue;
                Camera cam = canvas.rootCanvas.worldCamera;
                if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam) && Filters(g.transform, eventData.position, cam))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }

        // The active hierarchy's graphics in drawing order: parents before children, siblings in order.
        static void Drawn(Transform t, List<Graphic> into)
        {
            if (!t.gameObject.activeSelf) return;
            into.AddRange(t.GetComponents<Graphic>());
            foreach (Transform child in t) Drawn(child, into);
        }

        // Raycast filters (CanvasGroup, ICanvasRaycastFilter components) on the graphic and above it may refuse the point.
        static bool Filters(Transform t, Vector2 sp, Camera cam)
        {
            for (; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is ICanvasRaycastFilter f && (!(c is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(sp, cam))
                        return false;
            return true;
        }

        GameObject FirstHit()
        {
            var results = new List<RaycastResult>();
            RaycastAll(pointer, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        // The nearest object from go upwards with an active and enabled component of type T.
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        // Sends an event to each handler of type T on go; a failing handler is logged, as Unity does.
        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        PointerEventData Pointer(Vector2 position)
        {
            if (pointer == null) pointer = new PointerEventData(this);
            pointer.position = pointer.pressPosition = position;
            pointer.delta = Vector2.zero;
            pointer.dragging = false;
            return pointer;
        }

        void Press(GameObject hit)
        {
            if (Handler<Selectable>(hit) != selected) SetSelectedGameObject(null);
            GameObject press = Handler<IPointerDownHandler>(hit);
            Send<IPointerDownHandler>(press, h => h.OnPointerDown(pointer));
            if (press == null) press = Handler<IPointerClickHandler>(hit);
            float time = Time.unscaledTime;
            pointer.clickCount = press == lastPress && time - pointer.clickTime < 0.3f ? pointer.clickCount + 1 : 1;
            pointer.clickTime = time;
            pointer.pointerPress = lastPress = press;
            pointer.pointerDrag = Handler<IDragHandler>(hit);
            pressed = true;
        }

        void Release(GameObject hit)
        {
            GameObject press = pointer.pointerPress;
            Send<IPointerUpHandler>(press, h => h.OnPointerUp(pointer));
            if (press != null && press == Handler<IPointerClickHandler>(hit))
                Send<IPointerClickHandler>(press, h => h.OnPointerClick(pointer));
            if (pointer.dragging) Send<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
            pointer.pointerPress = pointer.pointerDrag = null;
            pointer.dragging = pressed = false;
        }

        void Move(Vector2 position)
        {
            pointer.delta = position - pointer.position;
            pointer.position = position;
            if (pointer.pointerDrag == null || pointer.delta == Vector2.zero) return;
            if (!pointer.dragging && (position - pointer.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Send<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
                pointer.dragging = true;
            }
            if (!pointer.dragging) return;
            // A drag takes the press away from a pressed object that is not the one dragged: it is released, unclicked.
            if (pointer.pointerPress != pointer.pointerDrag)
            {
                Send<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
                pointer.pointerPress = null;
            }
            Send<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
        }

        void Update()
        {
            Vector2 position = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                Pointer(position);
                Press(FirstHit());
            }
            else if (pressed) Move(position);
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                pointer.position = position;
                Release(FirstHit());
            }
        }

        // The player clicks an object: a press and release on it in place, as a tap on it would be.
        public void Click(GameObject target)
        {
            Graphic[] graphics = target.GetComponents<Graphic>();
            if (graphics.Length > 0 && !Array.Exists(graphics, g => g.raycastTarget)) return; // a tap passes through it

            Pointer(Input.mousePosition);
            Press(target);
            Release(target);
        }
    }
}
