/*
 * On notched phones, either sets a fixed aspect ratio through the object's AspectRatioFitter or
 * pulls the panel's top and bottom edges inward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRectLayout : MonoBehaviour
{
    [Tooltip("和顶部边距")]
    public float Top = HouseDrawingModel.iPhoneXOffset;
    [Tooltip("和底部边距")]
    public float Bottom = HouseDrawingModel.iPhoneXOffset;

    private void Awake()
    {
        if (HouseDrawingModel.IsiPhoneX)
        {
            var fitter = GetComponent<AspectRatioFitter>();
            if (fitter)
            {
                fitter.aspectRatio = 2.165333f;
                // Returning here means a fitter-driven panel never also gets the edge insets.
                return;
            }
            var rectTransform = transform as RectTransform;
            // Subtracting from offsetMax.y lowers the top edge, and adding to offsetMin.y raises
            // the bottom edge.
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, rectTransform.offsetMax.y - Top);
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, rectTransform.offsetMin.y + Bottom);
        }
    }
}
