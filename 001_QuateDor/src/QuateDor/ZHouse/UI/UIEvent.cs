/*
 * Small MonoBehaviours that each turn one EventSystem pointer callback into a call to the shared
 * OnAction, which passes the component's GameObject to its own action delegate. Get<T> returns the
 * existing component of a type or adds one, so each event type keeps a single handler per object.
 * DoubleClick fires only when two clicks come less than half a second apart. The drag components
 * add one another on Start, because Unity sends begin and end drag only to an object that also
 * handles IDragHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuateDor.ZHouse.UI
{
    public class Down : UIEvent, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class Up : UIEvent, IPointerUpHandler
    {
        public void OnPointerUp(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class Click : UIEvent, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class DoubleClick : UIEvent, IPointerClickHandler
    {
        /// <summary>
        /// Starting at zero means a first click within half a second of startup already counts as a
        /// double click.
        /// </summary>
        private float lastClickTime = 0;

        public void OnPointerClick(PointerEventData eventData)
        {
            float time = Time.time;
            // Time.time is scaled game time, so the window stretches or stops with Time.timeScale.
            if (time - lastClickTime < 0.5f)
            {
                OnAction();
            }
            // Updated on every click, so clicks at 1.0, 1.3 and 1.6 seconds fire twice, at 1.3 and
            // at 1.6.
            lastClickTime = time;
        }
    }

    public class BeginDrag : UIEvent, IBeginDragHandler
    {
        void Start()
        {
            // A component added here has its own action, null until assigned, so it fires nothing
            // itself.
            if (!gameObject.GetComponent<Drag>())
                gameObject.AddComponent<Drag>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class Drag : UIEvent, IDragHandler
    {
        void Start()
        {
            if (!gameObject.GetComponent<BeginDrag>())
                gameObject.AddComponent<BeginDrag>();

            if (!gameObject.GetComponent<EndDrag>())
                gameObject.AddComponent<EndDrag>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class EndDrag : UIEvent, IEndDragHandler
    {
        void Start()
        {
            if (!gameObject.GetComponent<Drag>())
                gameObject.AddComponent<Drag>();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnAction();
        }
    }

    public class UIEvent : MonoBehaviour
    {
        /// <summary>
        /// Each component instance holds its own delegate, and assigning it with = replaces any
        /// earlier handler.
        /// </summary>
        public GoDelegate action;


        public static Click Get(GameObject go) { return Get<Click>(go); }

        public static T Get<T>(GameObject go) where T : UIEvent
        {
            T component = go.GetComponent<T>();
            if (component == null)
                component = go.AddComponent<T>();
            return component;
        }

        public void OnAction()
        {
            // With no action assigned the event is silently ignored.
            if (action != null)
                action(gameObject);
        }
    }

    public static class UIEventExtension
    {
        public static T Get<T>(this GameObject go) where T : UIEvent
        {
            return UIEvent.Get<T>(go);
        }
    }
}
