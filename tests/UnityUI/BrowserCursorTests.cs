/*
 * Tests that CursorRendererVision maps the embedded browser's cursor types to the app's CursorType
 * and becomes CustomCursor's driver once its browser cursor changes. Driver reads that static
 * member by name. The cleanup keeps unregistering while the renderer is still the driver, so the
 * shared cursor state is not left to later tests in the collection.
 */
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;
using Xunit;

[Collection("UnityEngine loop")]
public class BrowserCursorTests
{
    static object Driver => UiKit.Get(typeof(CustomCursor), "Driver");

    [Fact]
    public void ABrowserCursorChangeTakesOverTheCursorWithTheMatchingAppCursor()
    {
        var go = new GameObject("browser view");
        var renderer = go.AddComponent<CursorRendererVision>();
        try
        {
            renderer.BrowserCursor = new BrowserCursor();
            renderer.BrowserCursor.CursorType = BrowserNative.CursorType.Hand;
            Assert.Same(renderer, Driver);
            Assert.Equal(CursorType.Hand_Point, renderer.GetCursor());
            renderer.BrowserCursor.CursorType = BrowserNative.CursorType.SouthEastResize;
            Assert.Equal(CursorType.Zoom_TopLeft, renderer.GetCursor());
            renderer.BrowserCursor.CursorType = BrowserNative.CursorType.NorthEastSouthWestResize;
            // A browser type with no match falls back to Normal.
            Assert.Equal(CursorType.Normal, renderer.GetCursor());
            go.SetActive(false);
            Assert.False(renderer.InControl);
        }
        finally
        {
            while (Driver == renderer) CustomCursor.UnRegisterController(renderer);
            Object.DestroyImmediate(go);
        }
    }
}
