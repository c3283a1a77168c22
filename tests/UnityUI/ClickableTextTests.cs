/*
 * Tests ClickableText: entering with the pointer shows the OnHoverDisplay object and leaving hides
 * it. OnClick fires when the left mouse button is down in a frame while the item is hovered. The
 * finally block releases the button because the mouse state in Input carries over to later tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClickableTextTests
{
    [Fact]
    public void HoverShowsItsHighlightAndAPressWhileHoveredClicksIt()
    {
        var item = UiKit.Add<Text>("item").gameObject.AddComponent<ClickableText>();
        var highlight = UiKit.Add<Image>("highlight", item.gameObject).gameObject;
        UiKit.Set(item, "OnHoverDisplay", highlight);
        int clicks = 0;
        item.OnClick.AddListener(() => clicks++);
        item.Text = "Open";
        EngineLoop.RunFrame();
        Assert.Equal("Open", item.Text);
        Assert.False(highlight.activeSelf);

        try
        {
            // A press while not hovered does nothing.
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(0, false);
            item.OnPointerEnter(UiKit.Pointer());
            Assert.True(highlight.activeSelf);
            EngineLoop.RunFrame();
            Input.SetMouseButton(0, true);
            // One frame with the button down while hovered gives exactly one click.
            EngineLoop.RunFrame();
            Assert.Equal(1, clicks);
        }
        finally
        {
            Input.SetMouseButton(0, false);
        }
        item.OnPointerExit(UiKit.Pointer());
        Assert.False(highlight.activeSelf);
        Object.DestroyImmediate(item.gameObject);
    }
}
