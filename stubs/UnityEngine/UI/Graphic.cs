// Stand-in for the Unity engine (UI/Events/Input): Graphic and its kinds (Image, RawImage, Text); they keep their data and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        static Texture2D s_WhiteTexture;
        Material m_Material;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public Canvas canvas => GetComponentInParent<Canvas>();

        // Unity's UI material is one shared default until a graphic gets its own.
        public virtual Material material
        {
            get => m_Material != null ? m_Material : s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")));
            set => m_Material = value;
        }

        // A graphic without a texture of its own shows Unity's 4x4 white texture.
        public virtual Texture mainTexture
        {
            get
            {
                if (material.mainTexture != null) return material.mainTexture;
                if (s_WhiteTexture == null)
                {
                    s_WhiteTexture = new Texture2D(4, 4);
                    var white = new Color[16];
                    for (int i = 0; i < white.Length; i++) white[i] = Color.white;
                    s_WhiteTexture.SetPixels(white);
                }
                return s_WhiteTexture;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public override Texture mainTexture => sprite != null ? sprite.texture : base.mainTexture;

        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture => texture != null ? texture : base.mainTexture;
    }

    // Text lays out plainly: a character is half the font size wide (a full one for wide scripts such as
    // Chinese), lines wrap at the rect's width and are fontSize high.
    public class Text : MaskableGraphic
    {
        string m_Text = string.Empty;

        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public int fontSize { get; set; } = 14;

        public float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (string line in m_Text.Split('\n')) max = Mathf.Max(max, LineWidth(line));
                return max;
            }
        }

        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                    lines += width > 0f ? Mathf.Max(1, Mathf.CeilToInt(LineWidth(line) / width)) : 1;
                return lines * fontSize;
            }
        }

        float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line) w += c < 0x2E80 ? 0.5f : 1f;
            return w * fontSize;
        }
    }
}
