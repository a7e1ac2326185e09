// Stand-in for the Unity engine (Texture, Texture2D, RenderTexture, ImageConversion, ScreenCapture): Texture2D keeps its pixels and reads and writes real PNG and JPEG; nothing is rendered, so reads from the screen or a render texture give its blank clear colour.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }

        public Vector2 texelSize
        {
            get { return new Vector2(1f / width, 1f / height); }
        }
    }

    public sealed class RenderTexture : Texture
    {
        // The colour a camera last cleared this texture to (rendering draws nothing more).
        internal Color fill = Color.black;

        // For placeholders of render textures that the project lacks.
        private RenderTexture() : this(256, 256, 24)
        {
        }

        /// <summary>
        /// depth and format are ignored, and only the size is kept.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;

        // Nothing is rendered, so there is no surface to free.
        public void Release()
        {
        }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Colours are stored in full whatever the format, so an RGB24 texture keeps the alpha it
        /// is given and GetPixel returns it, where Unity gives 1; only encoding drops it.
        /// </summary>
        private Color[] pixels;

        // For placeholders of textures that the project lacks.
        private Texture2D() : this(8, 8)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Reset(width, height, textureFormat);
        }

        public TextureFormat format { get; private set; }

        private void Reset(int w, int h, TextureFormat f)
        {
            width = w;
            height = h;
            format = f;
            pixels = new Color[Math.Max(0, w * h)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            // Coordinates always wrap around; Unity repeats or clamps according to the texture's
            // wrap mode, which this stub lacks.
            x %= width;
            y %= height;
            return pixels[(y < 0 ? y + height : y) * width + (x < 0 ? x + width : x)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        public void Apply()
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            Color c = rt != null ? rt.fill : Color.black;
            for (int y = (int)source.y; y < (int)(source.y + source.height); y++)
            {
                for (int x = (int)source.x; x < (int)(source.x + source.width); x++)
                {
                    if (x >= 0 && y >= 0 && x < sw && y < sh)
                    {
                        SetPixel(destX + x - (int)source.x, destY + y - (int)source.y, c);
                    }
                }
            }
        }

        internal bool Load(byte[] data)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            bool jpeg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            Reset(img.Width, img.Height, jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            }
            return true;
        }

        internal byte[] Encode(bool jpeg, int quality)
        {
            int n = jpeg || format == TextureFormat.RGB24 ? 3 : 4;
            var data = new byte[width * height * n];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * n;
                    data[i] = Byte(c.r);
                    data[i + 1] = Byte(c.g);
                    data[i + 2] = Byte(c.b);
                    if (n == 4) data[i + 3] = Byte(c.a);
                }
            }
            var comps = n == 3 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha;
            using (var ms = new MemoryStream())
            {
                if (jpeg) new ImageWriter().WriteJpg(data, width, height, comps, ms, quality);
                else new ImageWriter().WritePng(data, width, height, comps, ms);
                return ms.ToArray();
            }
        }

        private static byte Byte(float v)
        {
            return (byte)Math.Round(Mathf.Clamp(v, 0f, 1f) * 255f);
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return tex.Encode(false, 0);
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            return tex.Encode(true, quality);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return data != null && tex.Load(data);
        }
    }

    public static class ScreenCapture
    {
        // Writes a blank (black) PNG of the screen's size; a relative name lies under persistentDataPath, as on a phone.
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, while Unity's CaptureScreenshot writes it later, after
            // the frame is rendered.
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            var black = new Color[Screen.width * Screen.height];
            Array.Fill(black, Color.black);
            tex.SetPixels(black);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, tex.EncodeToPNG());
        }
    }
}
