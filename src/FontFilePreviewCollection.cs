/*
 * Builds and caches preview images of font files. GetThumbnail keeps a texture cache keyed by the
 * file's md5. On a miss, GenThumbFor loads the font into a private collection, and GenThumDataFor
 * draws the family name in black on a transparent bitmap and returns PNG bytes, which are decoded
 * into a Texture2D. Init fills a second md5-keyed map from stored FontFilePreview records, and
 * GetThumbnail does not read that map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

using UnityEngine;

using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;

public static class FontFilePreviewCollection
{
    public static void Init()
    {
        List<FontFilePreview> list = objectDao.Get<FontFilePreview>();
        for (int i = 0; i < list.Count; i++)
        {
            // Only the first record for each md5 is kept, and later duplicates are skipped instead
            // of throwing from Add.
            if (!thumbDatas.ContainsKey(list[i].md5))
            {
                thumbDatas.Add(list[i].md5, list[i]);
            }
        }
    }

    private static Dictionary<string, Texture2D> thumbs = new Dictionary<string, Texture2D>();

    private static Dictionary<string, FontFilePreview> thumbDatas = new Dictionary<string, FontFilePreview>();

    internal static Texture2D GetThumbnail(FontFile ff)
    {
        if (ff == null) return null;
        // A missing file returns null without caching anything, so the thumbnail is attempted
        // again once the file exists.
        if (!File.Exists(ff.FilePath)) return null;

        if (!thumbs.ContainsKey(ff.md5))
        {
            // A failed generation stores null under the md5, so later calls return that null
            // without generating again.
            thumbs.Add(ff.md5, GenThumbFor(ff.FilePath));
        }
        return thumbs[ff.md5];
    }

    private static Texture2D GenThumbFor(string filePath)
    {
        try
        {
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(filePath);
            // Only the first family in the file is previewed.
            FontFamily ff = pfc.Families[0];

            byte[] ds = null;
            ds = GenThumDataFor(ff);

            Texture2D t2d = new Texture2D(1, 1);
            t2d.LoadImage(ds);
            return t2d;
        }
        catch (Exception e)
        {
            Debug.LogError("Unable gen thum for " + filePath);
            Debug.LogWarning(e.ToString());
            return null;
        }
    }

    internal static byte[] GenThumDataFor(FontFamily fontFamily)
    {
        Font f = new Font(fontFamily, 15);
        // Measures the family name at size 15 with a 512-pixel wrap width on a throwaway 1x1
        // bitmap, to size the real bitmap.
        SizeF s = Graphics.FromImage(new Bitmap(1, 1)).MeasureString(fontFamily.Name, f, 512);
        // Adds 10 pixels each way, which leaves a 5-pixel margin around text drawn at 5,5. For
        // example, a 100x20 measurement gives a 110x30 bitmap.
        s += new SizeF(10, 10);
        Bitmap bmp = new Bitmap((int)s.Width, (int)s.Height);
        Graphics g = Graphics.FromImage(bmp);
        g.Clear(Color.Transparent);
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.DrawString(fontFamily.Name, f, Brushes.Black, 5, 5);
        g.Flush();
        g.Dispose();
        MemoryStream ms = new MemoryStream();
        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        return ms.ToArray();
    }
}
