// Stand-in for the Unity engine's textures and sprites: Texture, the base of images; Texture2D, an image whose pixels
// the code reads and writes (kept in memory, rows from the bottom up as in Unity); TextureFormat; Sprite, a part of
// a texture that UI images show. There is no GPU: Apply keeps the pixels as they are.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        static Texture2D white;

        readonly Color32[] pixels;
        readonly TextureFormat format;

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Also how a texture in a JSON asset is read: a blank one of its width and height.</summary>
        [Newtonsoft.Json.JsonConstructor]
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
        }

        /// <summary>A small all-white texture.</summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4);
                    var all = new Color32[16];
                    for (var i = 0; i < all.Length; i++)
                        all[i] = new Color32(255, 255, 255, 255);
                    white.SetPixels32(all);
                }
                return white;
            }
        }

        /// <summary>A format without alpha reads every pixel as opaque.</summary>
        Color32 Stored(Color32 c)
        {
            if (format == TextureFormat.RGB24)
                c.a = 255;
            return c;
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = Stored(color);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckSize(colors.Length);
            for (var i = 0; i < pixels.Length; i++)
                pixels[i] = Stored(colors[i]);
        }

        void CheckSize(int count)
        {
            if (count != pixels.Length)
                throw new System.ArgumentException("Texture2D: " + count + " colors given for a " + width + "x" + height +
                                                   " texture");
        }

        public void Apply()
        {
        }

        /// <summary>The pixels as a JPEG image at Unity's default quality, written by SkiaSharp.</summary>
        public byte[] EncodeToJPG()
        {
            using (var bitmap = new SkiaSharp.SKBitmap(width, height, SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Unpremul))
            {
                // Texture rows run from the bottom up; the image's from the top down.
                for (var y = 0; y < height; y++)
                    for (var x = 0; x < width; x++)
                    {
                        var c = pixels[(height - 1 - y) * width + x];
                        bitmap.SetPixel(x, y, new SkiaSharp.SKColor(c.r, c.g, c.b, c.a));
                    }
                using (var jpeg = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 75))
                    return jpeg.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }
}
