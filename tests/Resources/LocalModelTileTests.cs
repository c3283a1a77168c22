/*
 * Builds a ResourcesPanel3DObjectClip tile whose parts are found by child name (FrameKit.Put) or
 * set into fields (UiKit.Set), then hands it a local model file through SetItem by reflection.
 * With no picture beside the model, the tile shows the file's extension in upper case. Once a PNG
 * of the same base name sits beside it, a second SetItem reads that picture over later frames and
 * shows it in place of the extension. Pointer enter and exit then turn the outline on and off.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class LocalModelTileTests
{
    [Fact]
    public void ALocalModelTileShowsItsTypeThenItsPictureAndOutlinesWhileHovered()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        var model = Path.Combine(dir, "chair.fbx");
        File.WriteAllText(model, "model");
        var tile = UiKit.Add<ResourcesPanel3DObjectClip>("tile");
        var type = FrameKit.Put<TextMeshProUGUI>(tile, "txtPreview");
        var picture = FrameKit.Put<RawImage>(tile, "img");
        var outline = FrameKit.Put<Image>(tile, "outlineGraphic");
        var download = UiKit.Add<RectTransform>("download", tile.gameObject).gameObject;
        UiKit.Set(tile, "needsDownloadImg", UiKit.Add<Image>("needs", download));
        UiKit.Set(tile, "downloadProgressImage", UiKit.Add<Image>("progress", UiKit.Add<RectTransform>("bar", download).gameObject));
        try
        {
            UiKit.Call(tile, "SetItem", new ResourceContentObjectFile(model));
            Assert.Equal(".FBX", type.text);
            Assert.True(type.gameObject.activeSelf);
            Assert.False(picture.gameObject.activeSelf);
            // A local file needs no download, so the download indicator stays hidden.
            Assert.False(download.activeSelf);

            // with a picture beside the model, the picture replaces the type once it is read
            File.WriteAllBytes(Path.Combine(dir, "chair.png"), new Texture2D(4, 3).EncodeToPNG());
            UiKit.Call(tile, "SetItem", new ResourceContentObjectFile(model));
            // The picture appears only after frames run, so this polls up to 50 times with a 10 ms
            // sleep and one frame each, about half a second in all.
            for (int i = 0; i < 50 && !picture.gameObject.activeSelf; i++)
            {
                System.Threading.Thread.Sleep(10);
                FrameKit.Frames();
            }
            Assert.True(picture.gameObject.activeSelf);
            Assert.False(type.gameObject.activeSelf);
            // The drag preview is the 4x3 picture read from chair.png, so its width is 4.
            Assert.Equal(4, tile.GetDragDropPreviewTexture().width);

            tile.OnPointerEnter(UiKit.Pointer());
            Assert.True(outline.gameObject.activeSelf);
            tile.OnPointerExit(UiKit.Pointer());
            Assert.False(outline.gameObject.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(tile.gameObject);
            Directory.Delete(dir, true);
        }
    }
}
