/*
 * Checks the grid geometry of InfinityScrollListBase with no data and no items. Cells are 100 by
 * 50 with a spacing of 10, and the test maps indices to a 1-based column and row, a position and
 * visibility on the default screen.
 */
using UnityEngine;
using Xunit;

public class InfinityScrollGridTests
{
    private class Grid : InfinityScrollListBase<string>
    {
        public override InfinityScrollItem<string> CreateItemPreview() => null;
        public override string[] GetData() => new string[0];
    }

    [Fact]
    public void ItemsFillRowsAsWideAsTheScreenAndOnlyOnScreenCellsAreShown()
    {
        var go = new GameObject("grid", typeof(RectTransform));
        var grid = go.AddComponent<Grid>();
        grid.childSize = new Vector2(100, 50);
        grid.Spacing = new Vector2(10, 10);

        // (1920 - 10) / 110 = 17 items a row
        Assert.Equal(new Vector2Int(1, 1), grid.GetColRow(0));
        Assert.Equal(17, grid.Row);
        // Index 17 is the first entry of the second row.
        Assert.Equal(new Vector2Int(1, 2), grid.GetColRow(17));
        // The position is the cell centre: x = 1 * 110 - 50 = 60 and y = -2 * 60 + 25 = -95.
        Assert.Equal(new Vector2(60, -95), grid.GetIndexLocation(17));
        Assert.True(grid.InDisplayArea(17));
        // row 19 sits at y = -19 * 60 + 25 = -1115, below a 1080 high screen
        Assert.False(grid.InDisplayArea(17 * 18));

        grid.LockRow = true;
        grid.Row = 4;
        // With 4 a row, index 9 is the second entry of the third row.
        Assert.Equal(new Vector2Int(2, 3), grid.GetColRow(9));
        Object.DestroyImmediate(go);
    }
}
