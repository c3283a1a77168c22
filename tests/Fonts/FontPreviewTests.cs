/*
 * Checks the preview image of a system font built through the non-public localFileDetail type,
 * which wraps a SystemWindowsFontDetails. Thumbnail bytes that do not decode give null and are not
 * kept. A valid PNG is decoded into a texture, and that texture is returned again even after the
 * bytes turn bad.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class FontPreviewTests
{
    [Fact]
    public void ASystemFontsThumbnailIsDecodedOnceAndABadOneIsTriedAgainLater()
    {
        EditorMainKit.PutEditorData();
        var details = new SystemWindowsFontDetails { FontFamilyName = "Hei", fontThumb = new byte[] { 1, 2, 3 } };
        var font = (IFontDetailsProvider)System.Activator.CreateInstance(UiKit.Type("localFileDetail"), details);

        // not an image: the error picture (none in this data asset), and nothing is kept
        Assert.Null(font.GetPreviewImage());

        var thumb = new Texture2D(3, 2);
        details.fontThumb = thumb.EncodeToPNG();
        var preview = font.GetPreviewImage();
        Assert.Equal(3, preview.width);
        Assert.Equal(2, preview.height);
        details.fontThumb = new byte[] { 1, 2, 3 };
        // Same instance: once decoded, the preview is cached and the thumbnail bytes are not read
        // again.
        Assert.Same(preview, font.GetPreviewImage());
    }
}
