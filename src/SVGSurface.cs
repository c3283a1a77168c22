/*
 * Owns a fixed-size 32-bit ARGB GDI+ bitmap. Draw paints an SVG document onto it, Copy moves its
 * pixels into a Unity texture, and Dispose releases it. Draw has to run before Copy for the
 * texture to show the document. Dispose sets the bitmap, which both Draw and Copy use, to null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using UnityEngine;

/// <summary>
/// SVG 的绘制面: 固定大小的位图; Draw 把文档缩放到整个面上, Copy 把像素写进贴图.
/// </summary>
public class SVGSurface : IDisposable
{
    private Bitmap bitmap;

    public int Width { get; }
    public int Height { get; }

    internal SVGSurface(int width, int height)
    {
        Width = width;
        Height = height;
        bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// 先用 clearColor 清空, 再把文档按它的视口缩放到整个面上绘制.
    /// </summary>
    public void Draw(SVGDocument doc, SVGColor clearColor, SVGRenderingQuality quality)
    {
        var svg = doc.Document;
        using (var g = System.Drawing.Graphics.FromImage(bitmap))
        {
            g.Clear(clearColor.ToDrawingColor());
            g.SmoothingMode = quality == SVGRenderingQuality.Good ? SmoothingMode.AntiAlias : SmoothingMode.None;
            var size = svg.GetDimensions();
            // Each axis is scaled separately, so the aspect ratio is not kept: a 100x50 document
            // on a 200x200 surface is scaled by 2 and 4. A zero dimension skips scaling.
            if (size.Width > 0 && size.Height > 0)
                g.ScaleTransform(Width / size.Width, Height / size.Height);
            svg.Draw(g);
        }
    }

    /// <summary>
    /// 把像素写进大小相同的贴图; flipVertically 时按 Unity 的由下往上的行序写入.
    /// </summary>
    public void Copy(Texture2D texture, bool flipVertically)
    {
        // Sizes must match exactly, because the pixels are written as one flat Width * Height
        // array.
        if (texture.width != Width || texture.height != Height)
            throw new ArgumentException("贴图大小与绘制面不同");
        var pixels = new Color32[Width * Height];
        for (int y = 0; y < Height; y++)
        {
            // GDI+ rows run top-down and Unity rows bottom-up, so flipping writes bitmap row 0
            // into the last texture row.
            int row = flipVertically ? Height - 1 - y : y;
            for (int x = 0; x < Width; x++)
            {
                var c = bitmap.GetPixel(x, y);
                pixels[row * Width + x] = new Color32(c.R, c.G, c.B, c.A);
            }
        }
        // This only sets pixel data; the texture still needs Apply before the GPU copy is updated.
        texture.SetPixels32(pixels);
    }

    public void Dispose()
    {
        bitmap?.Dispose();
        bitmap = null;
    }
}
