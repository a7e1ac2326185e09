// Stand-in for the Unity engine (UI/Events/Input): CanvasScaler and the layout components; these keep their
// settings, and only ContentSizeFitter resizes (when a layout rebuild is forced). Layout groups do not move children.
namespace UnityEngine.UI
{
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }

        // Scale with screen size: the width and height ratios blended on a log scale.
        internal float ScaleFor(float width, float height) => (float)System.Math.Pow(2.0, Mathf.Lerp(
            (float)System.Math.Log2(width / referenceResolution.x), (float)System.Math.Log2(height / referenceResolution.y), matchWidthOrHeight));
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class AspectRatioFitter : EventSystems.UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : EventSystems.UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        internal void Fit()
        {
            RectTransform rt = GetComponent<RectTransform>();
            RectTransform parent = rt.parent != null ? rt.parent.GetComponent<RectTransform>() : null;
            Vector2 parentSize = parent != null ? parent.rect.size : Vector2.zero;
            Vector2 stretch = rt.anchorMax - rt.anchorMin;
            Vector2 sd = rt.sizeDelta;
            if (horizontalFit != FitMode.Unconstrained) sd.x = Size(rt, 0, horizontalFit) - parentSize.x * stretch.x;
            if (verticalFit != FitMode.Unconstrained) sd.y = Size(rt, 1, verticalFit) - parentSize.y * stretch.y;
            rt.sizeDelta = sd;
        }

        static float Size(RectTransform rt, int axis, FitMode mode) =>
            mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
    }

    public class Shadow : EventSystems.UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            ContentSizeFitter[] fitters = layoutRoot.GetComponentsInChildren<ContentSizeFitter>();
            for (int i = fitters.Length - 1; i >= 0; i--) fitters[i].Fit();
        }
    }

    // A Text reports its preferred size; no element here has a minimum size.
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) => 0f;

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            // Unity's LayoutUtility asks the enabled layout elements on the object, such as Image
            // and LayoutElement, and returns the larger of the min and preferred sizes; this stub
            // reads only an active Text and gives 0 for anything else.
            Text text = rect.GetComponent<Text>();
            if (text == null || !text.isActiveAndEnabled) return 0f;
            return axis == 0 ? text.preferredWidth : text.preferredHeight;
        }
    }
}
