/*
 * Checks asset tiles in a picker window. A tile shows its asset's name and custom thumbnail,
 * pressing a tile marks it selected and clears the mark on the picker's other tile, and pointer
 * enter and exit show and hide the hover graphic.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AssetTileTests
{
    /// <summary>
    /// Builds a tile with the four named children that the checks below look up: title, preview,
    /// hover and mark.
    /// </summary>
    static IAssetsDrawer<ICanvasAnimateData> Tile(string name, GameObject parent)
    {
        var tile = UiKit.Add<IAssetsDrawer<ICanvasAnimateData>>(name, parent);
        UiKit.Set(tile, "titleText", UiKit.Add<Text>("title", tile.gameObject));
        UiKit.Set(tile, "previewImage", UiKit.Add<RawImage>("preview", tile.gameObject));
        UiKit.Set(tile, "pointerEnterGraphic", UiKit.Add<Image>("hover", tile.gameObject));
        UiKit.Set(tile, "selectedMark", UiKit.Add<Image>("mark", tile.gameObject));
        return tile;
    }

    /// <summary>
    /// Reports whether the named child of the tile is active by itself.
    /// </summary>
    static bool Shown(IAssetsDrawer<ICanvasAnimateData> tile, string part) => tile.transform.Find(part).gameObject.activeSelf;

    [Fact]
    public void ATileShowsItsAssetAndPressingItMakesItTheOnlySelectedTileOfItsPicker()
    {
        var go = new GameObject("picker", typeof(RectTransform));
        go.SetActive(false);
        var picker = go.AddComponent<IAssetPickWindow<ICanvasAnimateData>>();
        try
        {
            var a = Tile("a", go);
            var b = Tile("b", go);
            // Both tiles join the same picker, and selection is exclusive among one picker's
            // tiles.
            UiKit.Call(a, "SetParent", picker);
            UiKit.Call(b, "SetParent", picker);
            var thumb = new Texture2D(64, 32);
            a.SetContent(new ICanvasAnimateData { Name = "淡入", CustomThumbnail = thumb });
            Assert.Equal("淡入", a.transform.Find("title").GetComponent<Text>().text);
            var preview = a.transform.Find("preview").GetComponent<RawImage>();
            Assert.Same(thumb, preview.texture);
            // The 64 × 32 thumbnail sets the preview's size in pixels.
            Assert.Equal(new Vector2(64, 32), preview.rectTransform.sizeDelta);
            a.OnPointerDown(UiKit.Pointer());
            Assert.True(Shown(a, "mark"));
            b.OnPointerDown(UiKit.Pointer());
            // Pressing b twice leaves it selected: a second press does not toggle the mark off.
            b.OnPointerDown(UiKit.Pointer());
            Assert.True(!Shown(a, "mark") && Shown(b, "mark"));
            a.OnPointerEnter(UiKit.Pointer());
            Assert.True(Shown(a, "hover"));
            a.OnPointerExit(UiKit.Pointer());
            Assert.False(Shown(a, "hover"));
        }
        finally { Object.DestroyImmediate(go); }
    }
}
