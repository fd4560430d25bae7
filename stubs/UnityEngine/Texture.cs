// Stand-in for the Unity engine's textures: nothing is drawn; a texture keeps its size, and LoadImage
// reads the size from PNG or JPEG bytes.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] imageData { get; private set; }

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
