/*
 * Drives a horizontal scrolling tab strip that has left and right arrow buttons. Each arrow tweens
 * the scroll position by half the normalized range. An arrow turns grey when the view is within
 * 0.05 of its end, and Init returns the view to the start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

public class SuspendedUI : MonoBehaviour
{
    private Transform content;
    private ToggleGroup toggleGroup;
    private Transform left;
    private Image leftIcon;
    private Transform right;
    private Image rightIcon;
    private ScrollRect scrollRect;
    void Start()
    {
        scrollRect = transform.Find("Tap/ScrollView").GetComponent<ScrollRect>();
        content = transform.Find("Tap/ScrollView/Viewport/Content");
        toggleGroup = content.GetComponent<ToggleGroup>();

        left = transform.Find("Tap/Left");
        leftIcon = left.GetComponentInChildren<Image>();
        right = transform.Find("Tap/Right");
        rightIcon = right.GetComponentInChildren<Image>();

        // Clicks are ignored within 0.05 of the left end; otherwise the position tweens from v to
        // v - 0.5 over 0.3 seconds, e.g. 0.8 to 0.3.
        UIEvent.Get<Click>(left.gameObject).action = go =>
        {
            float v = scrollRect.horizontalNormalizedPosition;
            if (v < 0.05f)
                return;
            float cofficient = 0.5f;
            DOTween.To(value =>
            {
                scrollRect.horizontalNormalizedPosition = value;
            }, v, v - cofficient, 0.3f).OnComplete(CheckScrollRectValue);
        };

        UIEvent.Get<Click>(right.gameObject).action = go =>
        {
            float v = scrollRect.horizontalNormalizedPosition;
            if (v > 0.95f)
                return;

            float cofficient = 0.5f;
            DOTween.To(value =>
            {
                scrollRect.horizontalNormalizedPosition = value;
            }, v, v + cofficient, 0.3f).OnComplete(CheckScrollRectValue);
        };

        // The arrows are recolored on every scroll change, which includes each tween step.
        scrollRect.onValueChanged.AddListener(v =>
        {
            CheckScrollRectValue();
        });
    }
    void CheckScrollRectValue()
    {
        // Grey is RGB 153 near each end (below 0.05 on the left, above 0.95 on the right), and
        // white is used everywhere else.
        if (scrollRect.horizontalNormalizedPosition < 0.05f)
        {
            leftIcon.color = new Color32(153, 153, 153, 255);
        }
        else
        {
            leftIcon.color = Color.white;
        }

        if (scrollRect.horizontalNormalizedPosition > 0.95f)
        {
            rightIcon.color = new Color32(153, 153, 153, 255);
        }
        else
        {
            rightIcon.color = Color.white;
        }
    }

    public void Init()
    {
        // Before Start has run, scrollRect is still null and this does nothing.
        if (scrollRect != null)
            scrollRect.horizontalNormalizedPosition = 0;
    }
}
