/*
 * Reports the size a UI element would take right now instead of waiting for the next layout pass.
 * GetPreferredSize rebuilds the layout of the attached RectTransform at once and then reads one
 * size per axis, choosing the minimum or the preferred size from that axis's ContentSizeFitter fit
 * mode. Both components are looked up on first use and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 根据文本，实时计算文本长度.
/// </summary>
[RequireComponent(typeof(ContentSizeFitter))]
public class ContentImmediate : MonoBehaviour
{
    private RectTransform m_RectTransform;
    private ContentSizeFitter m_ContentSizeFitter;
    RectTransform rectTransform
    {
        get
        {
            if (m_RectTransform == null)
                m_RectTransform = GetComponent<RectTransform>();
            return m_RectTransform;
        }
    }
    ContentSizeFitter contentSizeFitter
    {
        get
        {
            if (m_ContentSizeFitter == null)
                m_ContentSizeFitter = GetComponent<ContentSizeFitter>();
            return m_ContentSizeFitter;
        }
    }
    /// <summary>
    /// Calculate and return the preferred size for the attached RectTransform.
    /// </summary>
    public Vector2 GetPreferredSize()
    {
        // Rebuilding first makes LayoutUtility read values that already reflect content changed
        // this frame; without it the sizes could lag by one layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        return new Vector2(
            HandleSelfFittingAlongAxis(0),
            HandleSelfFittingAlongAxis(1));
    }
    private float HandleSelfFittingAlongAxis(int axis)
    {
        // Axis 0 reads horizontalFit and axis 1 reads verticalFit; only MinSize picks the minimum,
        // so Unconstrained and PreferredSize both return the preferred size.
        ContentSizeFitter.FitMode fitting = (axis == 0 ? contentSizeFitter.horizontalFit : contentSizeFitter.verticalFit);
        if (fitting == ContentSizeFitter.FitMode.MinSize)
            return LayoutUtility.GetMinSize(rectTransform, axis);
        else
            return LayoutUtility.GetPreferredSize(rectTransform, axis);
    }
}
