/*
 * Checks hover tracking on two kinds of UI. Edge handles share one hovered slot, so entering a
 * second handle takes it from the first, and a late exit from the first changes nothing. An asset
 * tile, reached by type name and field name through reflection, tints its background and raises
 * onHoveredStateChanged on enter and exit.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class HoverTests
{
    [Fact]
    public void OnlyTheLastEnteredEdgeHandleCountsAsHoveredAndALateExitFromAnotherIsIgnored()
    {
        var a = UiKit.Add<EdgeHandleGraphicBaseChildGraphic>("a");
        var b = UiKit.Add<EdgeHandleGraphicBaseChildGraphic>("b");
        try
        {
            a.OnPointerEnter(UiKit.Pointer());
            b.OnPointerEnter(UiKit.Pointer());
            // Entering b took the hover from a.
            Assert.False(a.PointerOn);
            a.OnPointerExit(UiKit.Pointer());
            // a's exit came after b's enter, so b keeps the hover.
            Assert.True(b.PointerOn);
            b.OnPointerExit(UiKit.Pointer());
            Assert.False(b.PointerOn);
        }
        finally { Object.DestroyImmediate(a.gameObject); Object.DestroyImmediate(b.gameObject); }
    }

    [Fact]
    public void AnAssetTileLightsUpWhileThePointerIsOverItAndSaysSo()
    {
        var tile = new GameObject("tile", typeof(RectTransform));
        try
        {
            var image = UiKit.Add<Image>("back", tile);
            // The tile type is looked up by name and used only through the pointer interfaces.
            var hovered = (UnityEngine.EventSystems.IPointerEnterHandler)tile.AddComponent(UiKit.Type("EvravelAssetPanelClipHovered"));
            bool? said = null;
            ((UnityBoolEvent)hovered.GetType().GetField("onHoveredStateChanged").GetValue(hovered)).AddListener(v => said = v);
            EngineLoop.RunFrame();
            // Before any hover, the background image is fully transparent.
            Assert.Equal(0f, image.color.a);
            hovered.OnPointerEnter(UiKit.Pointer());
            Assert.Equal((new Color(0.2509804f, 0.45490196f, 0.9607843f, 1), true), (image.color, said));
            ((UnityEngine.EventSystems.IPointerExitHandler)hovered).OnPointerExit(UiKit.Pointer());
            Assert.Equal((new Color(1, 1, 1, 0), false), (image.color, said));
        }
        finally { Object.DestroyImmediate(tile); }
    }
}
