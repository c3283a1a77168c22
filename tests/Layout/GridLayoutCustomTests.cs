/*
 * Tests GridLayoutCustom. Grid builds a 520 by 300 grid with padding and spacing, a scrollbar and
 * a given number of child cells, then runs two frames to lay them out. Each test checks cell
 * positions and the scrollbar after a change of visibility or scroll. The xUnit collection keeps
 * these tests from running in parallel with the other tests that drive the engine loop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class GridLayoutCustomTests
{
    static (GridLayoutCustom grid, Scrollbar bar, List<RectTransform> items) Grid(int count)
    {
        var go = new GameObject("grid", typeof(RectTransform));
        // Kept inactive while scroller, padding and spacing are set, so that any code run when the
        // grid is enabled already sees them.
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(520, 300);
        var grid = go.AddComponent<GridLayoutCustom>();
        var bar = UiKit.Add<Scrollbar>("bar");
        UiKit.Set(grid, "scroller", bar);
        // Bottom padding stays 0; only left, right and top show up in the positions checked.
        UiKit.Set(grid, "m_padding", new RectOffset { left = 10, right = 10, top = 5 });
        UiKit.Set(grid, "Spacing", new Vector2(20, 20));
        var items = new List<RectTransform>();
        for (int i = 0; i < count; i++)
            items.Add((RectTransform)UiKit.Add<GridLayoutChildCustom>("item" + i, go).transform);
        go.SetActive(true);
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
        return (grid, bar, items);
    }

    [Fact]
    public void ItemsFillRowsOfAsManyCellsAsTheWidthHoldsAndTheScrollbarSizesToTheContent()
    {
        var (grid, bar, items) = Grid(9);
        // (520 + 20 - 10 - 10) / (100 + 20) gives 4 a row, 3 rows
        Assert.Equal(new Vector2(10, -5), items[0].anchoredPosition);
        // With four cells a row, item 5 sits in row 1, column 1: x = 10 + 120 = 130 and y = -5 -
        // 120 = -125. Item 8 starts row 2, so y = -5 - 240 = -245.
        Assert.Equal(new Vector2(130, -125), items[5].anchoredPosition);
        Assert.Equal(new Vector2(10, -245), items[8].anchoredPosition);
        Assert.Equal(new Vector2(100, 100), items[8].sizeDelta);
        // 3 rows of 120 and half a viewport below: 510 high, 210 to scroll
        Assert.True(bar.gameObject.activeSelf);
        // size is the viewport over the content, 300 / 510, about 0.588, compared to three
        // decimals.
        Assert.Equal(300f / 510f, bar.size, 3);
        Object.Destroy(grid.gameObject);
        Object.Destroy(bar.gameObject);
    }

    [Fact]
    public void AHiddenItemLeavesTheLayoutAndAShortListNeedsNoScrollbar()
    {
        var (grid, bar, items) = Grid(3);
        // Hiding item 0 moves items 1 and 2 into columns 0 and 1.
        items[0].gameObject.SetActive(false);
        EngineLoop.RunFrame();
        Assert.Equal(new Vector2(10, -5), items[1].anchoredPosition);
        Assert.Equal(new Vector2(130, -5), items[2].anchoredPosition);
        // one row of 120 and 150 below fits in 300
        Assert.False(bar.gameObject.activeSelf);
        Object.Destroy(grid.gameObject);
        Object.Destroy(bar.gameObject);
    }

    [Fact]
    public void WhenAScrolledListShrinksToFitTheRowsGoBackToTheTop()
    {
        var (grid, bar, items) = Grid(9);
        // A value of 1 scrolls the full 210 px, so item 0 moves from y = -5 to y = 205.
        bar.value = 1;
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
        Assert.Equal(new Vector2(10, 205), items[0].anchoredPosition);

        // With only item 0 left there is one row, which fits the view. The grid must therefore
        // drop the scroll offset as well as hide the bar.
        for (int i = 1; i < items.Count; i++) items[i].gameObject.SetActive(false);
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(new Vector2(10, -5), items[0].anchoredPosition);
        Object.Destroy(grid.gameObject);
        Object.Destroy(bar.gameObject);
    }
}
