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
            (transform as RectTransform).anchoredPosition += eventData.delta;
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
