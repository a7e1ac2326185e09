// Stand-in for the Unity engine (Material, Shader, Sprite, Light, RenderSettings, Graphics): keeps the values that code sets; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here: an unknown name creates and caches a new one. Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!Known.TryGetValue(name, out Shader s))
            {
                Known[name] = s = new Shader { name = name };
            }
            return s;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> props = new Dictionary<string, object>();

        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; }
            set { props["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return props.TryGetValue("_MainTex", out object t) ? (Texture)t : null; }
            set { props["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value)
        {
            props[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            props[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            props[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            props[name + "_ST.scale"] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            return props.TryGetValue(name + "_ST.scale", out object v) ? (Vector2)v : Vector2.one;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public int cullingMask { get; set; } = -1;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class Graphics
    {
        /// <summary>
        /// This stub leaves dest unchanged. Unity's Blit copies source into dest through the
        /// material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void ClearRandomWriteTargets()
        {
        }
    }
}
