/*
 * When its object starts, caches the canvas reference resolution, the UI camera and the MarkParent
 * rect in static fields so that static helpers can use them. One of those helpers maps screen
 * points into mark-area coordinates. Until Start has run, the helpers see zero or values left from
 * an earlier instance. For the object's lifetime it also sets PhoneBackKey to its photo-editing
 * state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasSetting : MonoBehaviour
{
    static Vector2 ScreenSize;
    static Vector2 LocalPoint;
    static Transform canvasTransform;
    static RectTransform rec;
    static Camera came;
    static RectTransform RectDragBg;
    private void Start()
    {

        RectDragBg = transform.Find("MarkParent") as RectTransform;
        came = UIControl.UIRoot.Instance.transform.Find("UICamera").GetComponent<Camera>();
        PhoneBackKey.IsEditPhoto = true;
        canvasTransform = transform.parent.parent;
        ScreenSize = canvasTransform.GetComponent<CanvasScaler>().referenceResolution;
        rec = GetComponent<RectTransform>();
    }

    public static Vector2 GetScreenSize { get { return ScreenSize; } }

    public static Vector2 GetUILocalPoint(Vector3 targetreal)
    {
        Vector2 targetRectLocalPos = targetreal;
        Vector2 localPoint;
        // If the point can't be mapped into the MarkParent plane, the screen position is returned
        // unchanged.
        targetRectLocalPos = RectTransformUtility.ScreenPointToLocalPointInRectangle(RectDragBg, targetRectLocalPos, came, out localPoint) ? localPoint : targetRectLocalPos;
        return targetRectLocalPos;
    }

    private void OnDestroy()
    {
        PhoneBackKey.IsEditPhoto = false;
    }
}
