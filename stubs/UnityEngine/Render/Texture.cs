// Stand-in for Unity's textures (UnityEngine): Texture2D keeps RGBA32 pixels, rows from the bottom, PNG and JPEG through
// StbImageSharp and StbImageWriteSharp; RenderTexture keeps its size only.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;

        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public TextureFormat format { get; private set; }

        public bool isReadable
        {
            // Always true here. In Unity, a texture imported without read/write access reports
            // false, and its pixels cannot be read from script.
            get { return true; }
        }

        // Unity has no such constructor: it makes the blank texture that Resources.Load hands out.
        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // mipChain is ignored and no mip levels are made, whereas Unity builds the chain when
            // it is true.
            Init(width, height, textureFormat);
        }

        public static Texture2D whiteTexture
        {
            // Each read makes a new 4x4 texture, so changes to one do not reach the next; Unity
            // hands out one shared built-in texture.
            get { return Filled(new Color32(255, 255, 255, 255)); }
        }

        public static Texture2D blackTexture
        {
            get { return Filled(new Color32(0, 0, 0, 255)); }
        }

        static Texture2D Filled(Color32 c)
        {
            Texture2D t = new Texture2D(4, 4);
            Array.Fill(t.pixels, c);
            return t;
        }

        void Init(int w, int h, TextureFormat f)
        {
            width = w;
            height = h;
            format = f;
            pixels = new Color32[w * h];
        }

        // Coordinates out of range wrap or clamp by wrapMode.
        public Color GetPixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Clamp(x, 0, width - 1);
                y = Math.Clamp(y, 0, height - 1);
            }
            else
            {
                x = (x % width + width) % width;
                y = (y % height + height) % height;
            }
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return Array.ConvertAll(pixels, c => (Color)c);
        }

        public void SetPixels(Color[] colors)
        {
            pixels = Array.ConvertAll(colors, c => (Color32)c);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Empty, since the pixels live only in this array and there is nothing to upload; Unity
        /// copies changed pixels to the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        // PNG or JPEG; anything else leaves Unity's 8x8 error image and returns false.
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length > 8 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            bool jpeg = data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            ImageResult image = null;
            try
            {
                image = png || jpeg ? ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha) : null;
            }
            catch (Exception)
            {
            }
            if (image == null)
            {
                Init(8, 8, TextureFormat.RGBA32);
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = (i / 8 + i) % 2 == 0 ? new Color32(255, 0, 0, 255) : new Color32(255, 255, 255, 255);
                }
                return false;
            }
            Init(image.Width, image.Height, png ? TextureFormat.ARGB32 : TextureFormat.RGB24);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int s = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int d = (y * width + x) * 4;
                    raw[d] = c.r;
                    raw[d + 1] = c.g;
                    raw[d + 2] = c.b;
                    raw[d + 3] = c.a;
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(raw, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // JPEG has no alpha: the pixels are written opaque.
        public byte[] EncodeToJPG(int quality = 75)
        {
            byte[] raw = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int d = (y * width + x) * 3;
                    raw[d] = c.r;
                    raw[d + 1] = c.g;
                    raw[d + 2] = c.b;
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(raw, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // Always a new texture, and format is ignored; Unity may return a pooled texture,
            // which ReleaseTemporary (empty here) gives back to the pool.
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        public bool Create()
        {
            // No GPU resource is made and success is always reported, unlike Unity, which
            // allocates the texture here.
            return true;
        }

        public void Release()
        {
        }
    }
}
