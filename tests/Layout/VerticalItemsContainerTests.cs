/*
 * Checks the panel size of VerticalItemsContainer: 0 when the list is empty, and after a frame as
 * wide as the list and as high as the span of its children.
 */
using UnityEngine;
using Xunit;

public class VerticalItemsContainerTests
{
    [Fact]
    public void ThePanelSpansFromTheTopOfTheFirstChildToTheBottomOfTheLast()
    {
        var list = UiKit.Add<VerticalItemsContainer>("list");
        ((RectTransform)list.transform).sizeDelta = new Vector2(240, 500);
        Assert.Equal(0f, list.GetPanelLength());
        for (int i = 0; i < 3; i++)
        {
            var item = new GameObject("item" + i, typeof(RectTransform)).GetComponent<RectTransform>();
            item.SetParent(list.transform, false);
            item.sizeDelta = new Vector2(240, 30);
            item.anchoredPosition = new Vector2(0, -15 - 40 * i);
        }
        // The height is already 110, from the top of the first item at 0 to the bottom of the last
        // at -95 - 15 = -110; the width only changes after the frame.
        Assert.Equal(new Vector2(100, 110), list.PanelSize);
        EngineLoop.RunFrame();

        Assert.Equal(new Vector2(240, 110), list.PanelSize);
        Object.DestroyImmediate(list.gameObject);
    }
}
