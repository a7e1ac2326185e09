/*
 * An Image that blocks UI clicks everywhere except over up to two target rectangles, and sends
 * those rectangles to its material as _Mask1 and _Mask2. SetMask stores the targets for the
 * raycast filter and converts each target's position into canvas-local coordinates through GetPos.
 * Each mask is packed as (x, y, width, height), with a zero vector meaning no second target.
 */
using UnityEngine;
using UnityEngine.UI;



public class MaskGuid : Image, ICanvasRaycastFilter
{

    private RectTransform target1;
    private RectTransform target2;
    private Canvas _canvas;

    public MaskGuid() { }

    /// <summary>
    /// True means this image catches the click and false lets it pass through. With no target1 the
    /// whole image blocks, and a point inside target1 or target2 reaches the UI beneath.
    /// </summary>
    bool ICanvasRaycastFilter.IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        if (null == target1)
        {
            return true;
        }
        if (RectTransformUtility.RectangleContainsScreenPoint(target1, screenPos, eventCamera))
        {
            return false;
        }
        return null == target2 || !RectTransformUtility.RectangleContainsScreenPoint(target2, screenPos, eventCamera);

    }

    void Start()
    {
        //返回当前脚本所附属的游戏对象的父亲上的Canvas组件
        _canvas = GetComponentInParent<Canvas>();
    }
    /// <summary>
    /// A null second target is written as Vector4.zero, but the raycast filter treats a null
    /// target2 as matching nothing.
    /// </summary>
    public void SetMask(RectTransform t_target1, RectTransform t_target2 = null)
    {
        target1 = t_target1;
        target2 = t_target2;

        Material material = GetComponent<Image>().material;
        Vector2 pos = GetPos(t_target1.transform);
        Vector4 vector = new Vector4(pos.x, pos.y, t_target1.sizeDelta.x, t_target1.sizeDelta.y);
        material.SetVector("_Mask1", vector);

        Vector2 pos2 = t_target2 == null ? Vector2.zero : GetPos(t_target2.transform);
        Vector4 vector2 = new Vector4();
        if (t_target2 == null)
        {
            vector2 = Vector4.zero;
        }
        else
        {
            vector2 = new Vector4(pos2.x, pos2.y, t_target2.sizeDelta.x, t_target2.sizeDelta.y);
        }
        material.SetVector("_Mask2", vector2);
    }

    /// <summary>
    /// A call with only one argument binds to this overload rather than the optional-parameter one,
    /// and it always clears target2 and zeroes _Mask2.
    /// </summary>
    public void SetMask(RectTransform t_target1)
    {
        target1 = t_target1;
        target2 = null;

        Material material = GetComponent<Image>().material;
        Vector2 pos = GetPos(t_target1.transform);
        Vector4 vector = new Vector4(pos.x, pos.y, t_target1.sizeDelta.x, t_target1.sizeDelta.y);
        material.SetVector("_Mask1", vector);

        Vector4 vector2 = new Vector4();
        vector2 = new Vector4(0, 0, 0, 0);
        material.SetVector("_Mask2", vector2);
    }

    public void SetScreenSize(Vector2 size)
    {
        Material material = GetComponent<Image>().material;
        material.SetFloat("_ScreenWidth", size.x);
        material.SetFloat("_ScreenHeight", size.y);
    }

    /// <summary>
    /// Converts the world position with a null camera and maps that screen point into the rect of
    /// the Graphic's canvas. Both branches return pos, so a failed mapping still returns whatever
    /// the call wrote.
    /// </summary>
    Vector2 GetPos(Transform target)
    {
        Vector2 pos = Vector2.zero;
        Vector2 pos2 = RectTransformUtility.WorldToScreenPoint(null, target.position);
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), pos2, null, out pos))
        {
            return pos;
        }
        return pos;
    }

    void Update()
    {
    }
}
