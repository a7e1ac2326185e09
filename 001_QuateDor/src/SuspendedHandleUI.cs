/*
 * Places and runs one margin handle of a suspended ceiling on the 2D plan, and the GameObject's
 * name picks its side. On the SuspendedHandle event, ShowUI places the handle next to the matching
 * 3D strip of the selected SuspendedCeilingController and shows it only when that margin is at
 * least 0.001. A click passes that side's margin to the controller's FastMargin. The side numbers
 * follow the names: top 1, left 2, down 3, right 4.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.UI;
using VelnerexRuntime;
public class SuspendedHandleUI : MonoBehaviour
{
    Tweener t;
    Canvas canvas;
    float width = 750f;
    float height = 1334f;
    float speed = 1f;
    /// <summary>
    /// The canvas is taken from two levels up the hierarchy, so the handle has to sit under a child
    /// of the Canvas object. The handle starts hidden until the event shows it.
    /// </summary>
    void Awake()
    {
        canvas = transform.parent.parent.GetComponent<Canvas>();
        UIEvent.Get<Click>(gameObject).action += ButConfirm;
        EventDispatcher.AddListener<bool>("SuspendedHandle", ShowUI);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Pairs with Awake so that ShowUI stops being called once this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<bool>("SuspendedHandle", ShowUI);
    }
    /// <summary>
    /// Nothing happens unless the current selection is a SuspendedCeilingController, or when the
    /// name matches no side.
    /// </summary>
    public void ButConfirm(GameObject go)
    {
        SuspendedCeilingController myController;
        myController = SelectHelper.currentSelection as SuspendedCeilingController;
        if (myController != null)
        {
            switch (gameObject.name)
            {
                case "Suspended-top":
                    myController.FastMargin(myController.GetMargin(1), 1);
                    break;
                case "Suspended-down":
                    myController.FastMargin(myController.GetMargin(3), 3);
                    break;
                case "Suspended-left":
                    myController.FastMargin(myController.GetMargin(2), 2);
                    break;
                case "Suspended-right":
                    myController.FastMargin(myController.GetMargin(4), 4);
                    break;
            }
        }

    }
    public void ShowUI(bool status)
    {
        // Child 0's Image returns to full opacity at once (duration 0), whatever the status.
        transform.GetChild(0).GetComponent<Image>().DOFade(1, 0);
        if (status)
        {
            // Hiding first means the handle stays hidden when no ceiling is selected, the name
            // matches no side, or the margin is under 0.001.
            gameObject.SetActive(false);
            SuspendedCeilingController myController;
            myController = SelectHelper.currentSelection as SuspendedCeilingController;
            if (myController != null)
            {
                switch (gameObject.name)
                {
                    case "Suspended-top":
                        float top = myController.GetMargin(1);
                        if (top >= 0.001f)
                        {
                            Vector2 v = new Vector2();
                            // The anchor point is 0.2 units along the strip's own negative y, or
                            // 0.3 for the left and right strips. The 2D camera turns it into
                            // screen coordinates, and then it is mapped into the canvas's local
                            // space to become the anchored position.
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform
                            , Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(myController.Prefab().Find("SquareCeiling-top").rotation * new Vector3(0, -0.2f, 0)
                            + myController.Prefab().Find("SquareCeiling-top").position)
                            , canvas.worldCamera, out v);
                            RectTransform bgRT = transform as RectTransform;
                            bgRT.anchoredPosition = v;
                            gameObject.SetActive(true);
                        }
                        break;
                    case "Suspended-down":
                        float down = myController.GetMargin(3);
                        if (down >= 0.001f)
                        {
                            Vector2 v = new Vector2();
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform
                            , Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(myController.Prefab().Find("SquareCeiling-down").rotation * new Vector3(0, -0.2f, 0)
                            + myController.Prefab().Find("SquareCeiling-down").position)
                            , canvas.worldCamera, out v);
                            RectTransform bgRT = transform as RectTransform;
                            bgRT.anchoredPosition = v;
                            gameObject.SetActive(true);
                        }
                        break;
                    case "Suspended-left":
                        float left = myController.GetMargin(2);
                        if (left >= 0.001f)
                        {
                            Vector2 v = new Vector2();
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform
                            , Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(myController.Prefab().Find("SquareCeiling-left").rotation * new Vector3(0, -0.3f, 0)
                            + myController.Prefab().Find("SquareCeiling-left").position)
                            , canvas.worldCamera, out v);
                            RectTransform bgRT = transform as RectTransform;
                            bgRT.anchoredPosition = v;
                            gameObject.SetActive(true);
                        }
                        break;
                    case "Suspended-right":
                        float right = myController.GetMargin(4);
                        if (right >= 0.001f)
                        {
                            Vector2 v = new Vector2();
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform
                            , Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(myController.Prefab().Find("SquareCeiling-right").rotation * new Vector3(0, -0.3f, 0)
                            + myController.Prefab().Find("SquareCeiling-right").position)
                            , canvas.worldCamera, out v);
                            RectTransform bgRT = transform as RectTransform;
                            bgRT.anchoredPosition = v;
                            gameObject.SetActive(true);
                        }
                        break;
                }
            }
        }
        else
        {
            // A false status hides the handle without checking the selection.
            gameObject.SetActive(false);
            t.Kill();
        }
    }
}
