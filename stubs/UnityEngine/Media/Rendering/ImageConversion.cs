// Stand-in for Unity's engine (UnityEngine.ImageConversion): PNG/JPG decoding and PNG encoding for Texture2D,
// handed on to System.Drawing (libgdiplus under Mono).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>Replaces the texture's size and pixels with the image's; false (texture kept) if the bytes are no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null)
                throw new ArgumentNullException(nameof(tex));
            if (data == null || data.Length == 0)
                return false;
            try
            {
                // Any format System.Drawing can read loads here, GIF and BMP among them, while
                // Unity's LoadImage takes PNG and JPG.
                using (var ms = new MemoryStream(data))
                using (var image = Image.FromStream(ms))
                using (var bmp = new Bitmap(image))
                {
                    int w = bmp.Width, h = bmp.Height;
                    var argb = new int[w * h];
                    var locked = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    try
                    {
                        for (int row = 0; row < h; row++)
                            Marshal.Copy(locked.Scan0 + row * locked.Stride, argb, row * w, w);
                    }
                    finally
                    {
                        bmp.UnlockBits(locked);
                    }
                    var pixels = new Color32[w * h];
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                        {
                            // Bitmaps run top-down, Unity textures bottom-up.
                            int v = argb[(h - 1 - y) * w + x];
                            pixels[y * w + x] = new Color32((byte)(v >> 16), (byte)(v >> 8), (byte)v, (byte)(v >> 24));
                        }
                    tex.SetRaw(w, h, pixels);
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (ExternalException)
            {
                return false;
            }
            if (markNonReadable)
                tex.Apply(false, true);
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex == null)
                throw new ArgumentNullException(nameof(tex));
            int w = tex.width, h = tex.height;
            if (w == 0 || h == 0)
                return new byte[0];
            var pixels = tex.GetPixels32();
            var argb = new int[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = pixels[(h - 1 - y) * w + x];
                    argb[y * w + x] = (c.a << 24) | (c.r << 16) | (c.g << 8) | c.b;
                }
            using (var bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            using (var ms = new MemoryStream())
            {
                var locked = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                try
                {
                    for (int row = 0; row < h; row++)
                        Marshal.Copy(argb, row * w, locked.Scan0 + row * locked.Stride, w);
                }
                finally
                {
                    bmp.UnlockBits(locked);
                }
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
