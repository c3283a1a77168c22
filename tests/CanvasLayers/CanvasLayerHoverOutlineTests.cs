/*
 * Points the hover outline at an image and checks that it takes the image's box under the same
 * parent, then hides when given no target.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerHoverOutlineTests
{
    [Fact]
    public void TheHoverOutlineTakesTheHoveredGraphicsBoxAndHidesWithNoTarget()
    {
        var layer = new GameObject("layer", typeof(RectTransform));
        var picture = UiKit.Add<VisionImageBehaviour>("picture", layer);
        picture.Rect.anchorMin = new Vector2(0.2f, 0.1f);
        picture.Rect.anchorMax = new Vector2(0.2f, 0.1f);
        picture.Rect.sizeDelta = new Vector2(120, 80);
        picture.Rect.anchoredPosition = new Vector2(30, -15);
        var outline = UiKit.Add<CanvasLayerHighlightRectangle>("outline");
        try
        {
            UiKit.Call(outline, "OnInstantiateInit");
            Assert.False(outline.gameObject.activeSelf);
            UiKit.Call(outline, "SetTarget", picture);
            Assert.True(outline.gameObject.activeSelf);
            // The outline moves under the image's parent, so destroying the layer in the finally
            // block removes it too.
            Assert.Same(layer.transform, outline.transform.parent);
            Assert.Equal((picture.Rect.anchorMin, picture.Rect.anchorMax, picture.Rect.sizeDelta, picture.Rect.anchoredPosition),
                (outline.Rect.anchorMin, outline.Rect.anchorMax, outline.Rect.sizeDelta, outline.Rect.anchoredPosition));

            // The null is wrapped in an object array so that it reaches SetTarget as its one
            // argument.
            UiKit.Call(outline, "SetTarget", new object[] { null });
            Assert.False(outline.gameObject.activeSelf);
        }
        finally { Object.DestroyImmediate(layer); }
    }
}
