/*
 * Cuts rectangles out of one image file via System.Drawing, PNG-encodes each piece in memory and
 * decodes it into a Unity Texture2D, returning the textures in the same order as the cut list.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using UnityEngine;

public static class MultipleTextureProvider {
    public static Texture[] CutTextures(
        string fileName,
        TextureCutInfo[] cuts
    ) {
        Texture[] textures = new Texture[cuts.Length];
        using (Bitmap bitmap = new Bitmap(fileName))
        for (int i = 0; i < cuts.Length; i++) {
            TextureCutInfo cut = cuts[i];
            Bitmap generatedBitmap = bitmap.Clone(
                new Rectangle(cut.x, cut.y, cut.width, cut.height),
                bitmap.PixelFormat);

            MemoryStream stream = new MemoryStream();
            generatedBitmap.Save(stream, ImageFormat.Png);
            byte[] bytes = stream.ToArray();

            // The 1x1 size is only a placeholder, because LoadImage resizes the texture to the
            // PNG's own dimensions.
            Texture2D newTexture = new Texture2D(1, 1);
            newTexture.LoadImage(bytes);

            textures[i] = newTexture;
        }

        return textures;
    }
}
