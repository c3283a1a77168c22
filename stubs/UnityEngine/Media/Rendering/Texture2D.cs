// Stand-in for Unity's engine (UnityEngine.Texture2D): keeps its pixels as 8-bit channels, rows from the
// bottom up as in Unity. Nothing is uploaded; Apply only ends readability when asked.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_Width, m_Height;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;
        public override int width { get => m_Width; set => throw new InvalidOperationException("Texture2D.width is read only."); }
        public override int height { get => m_Height; set => throw new InvalidOperationException("Texture2D.height is read only."); }

        void Allocate(int w, int h)
        {
            if (w < 0 || h < 0)
                throw new ArgumentException("Texture size can't be negative.");
            m_Width = w;
            m_Height = h;
            // A new texture in Unity is not cleared; here it starts transparent black.
            m_Pixels = new Color32[w * h];
        }

        void CheckReadable()
        {
            if (!isReadable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable.");
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
                return;
            m_Pixels[y * m_Width + x] = Stored(color);
        }

        /// <summary>What the format keeps of a colour: RGB24 has no alpha.</summary>
        Color32 Stored(Color32 c)
        {
            if (format == TextureFormat.RGB24)
                c.a = 255;
            return c;
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new ArgumentException("SetPixels needs width * height colors.");
            m_Pixels = colors.Select(c => Stored(c)).ToArray();
        }

        public Color32[] GetPixels32()
        {
            CheckReadable();
            return (Color32[])m_Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new ArgumentException("SetPixels32 needs width * height colors.");
            m_Pixels = colors.Select(Stored).ToArray();
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
                isReadable = false;
        }

        /// <summary>Copies a block of the active RenderTexture (its bottom-left origin) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            CheckReadable();
            var rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            int rtW = rt != null ? rt.width : Screen.width, rtH = rt != null ? rt.height : Screen.height;
            for (int row = 0; row < h; row++)
                for (int col = 0; col < w; col++)
                {
                    int x = sx + col, y = sy + row;
                    if (x < 0 || y < 0 || x >= rtW || y >= rtH)
                        continue;
                    // The screen is drawn by nobody here, so without a target it reads black.
                    SetPixel(destX + col, destY + row, rt != null ? rt.GetPixel(x, y) : Color.black);
                }
        }

        internal Color32[] RawPixels => m_Pixels;

        internal void SetRaw(int w, int h, Color32[] pixels)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = pixels.Select(Stored).ToArray();
        }
    }
}
