// Stand-in for the Unity engine's textures: nothing is drawn; a texture keeps its size, and LoadImage
// reads the size from PNG or JPEG bytes.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        Color[] pixels;

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null)
                pixels = new Color[width * height];
            pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates are always clamped, unlike Unity, which clamps or repeats them by
            // wrapMode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels == null ? Color.white : pixels[y * width + x];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            return Color.Lerp(Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
        }

        public void Apply()
        {
        }

        public byte[] imageData { get; private set; }

        /// <summary>
        /// Only the size is read and the pixels stay unset, so GetPixel gives white, unlike Unity,
        /// which decodes the pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h))
                return false;
            width = w;
            height = h;
            imageData = data;
            return true;
        }

        static int Big(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 8) | d[at + i];
            return v;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24)
                return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = Big(d, 16, 4);
                h = Big(d, 20, 4);
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8)
                return false;
            for (int i = 2; i + 9 < d.Length && d[i] == 0xFF;)
            {
                int marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = Big(d, i + 5, 2);
                    w = Big(d, i + 7, 2);
                    return w > 0 && h > 0;
                }
                i += 2 + Big(d, i + 2, 2);
            }
            return false;
        }
    }
}
