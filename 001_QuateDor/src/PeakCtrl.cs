/*
 * Moves its RectTransform by the drag's screen motion converted into the parent's local space, so
 * the image follows the finger at any canvas scale. isMoving lets OnDrag act only between the
 * begin and the end of a drag, or until ResetMoveState. The static instance holds the last one to
 * wake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖动待编辑的图片
/// </summary>
public class PeakCtrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static PeakCtrl instance;

    private bool isMoving;

    private void Awake()
    {
        instance = this;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isMoving = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isMoving)
        {
            // 屏幕上的位移换算到画布上，图片跟着手指
            RectTransform parent = transform.parent as RectTransform;
            Camera cam = UIControl.UIRoot.Instance.uiCamera;
            Vector2 now, before;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, eventData.position, cam, out now);
            // Converting both screen points, instead of just the delta, lets the camera and rect
            // offsets cancel in the difference.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, eventData.position - eventData.delta, cam, out before);
            (transform as RectTransform).anchoredPosition += now - before;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isMoving = false;
    }

    /// <summary>
    /// 图片复位时结束正在进行的拖动
    /// </summary>
    public void ResetMoveState()
    {
        isMoving = false;
    }
}
