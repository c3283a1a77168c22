/*
 * Checks the in-place array helpers in Common: moving an item, inserting with a shift to either
 * side, stable in-place sorting, and max and min lookup. It also checks how the dictionary and
 * array find helpers behave when nothing matches.
 */
using System.Collections.Generic;
using Common;
using Xunit;

public class ArrayHelperTests
{
    [Fact]
    public void MoveInsertAndOrderRearrangeTheArrayInPlace()
    {
        var moved = new[] { "a", "b", "c", "d" };
        // The second argument is an offset: "a" at index 0 moves by 2 to index 2, and the next
        // call moves it by -2 from 2 back to 0.
        moved.MoveItemIndex(0, 2);
        Assert.Equal(new[] { "b", "c", "a", "d" }, moved);
        moved.MoveItemIndex(2, -2);
        Assert.Equal(new[] { "a", "b", "c", "d" }, moved);

        var right = new[] { "a", "b", "c", "d" };
        // Items from index 2 onward shift right and the last one, "d", drops off; with true, the
        // items before shift left instead and "a" drops off.
        right.InsertInto(2, "x");
        Assert.Equal(new[] { "a", "b", "x", "c" }, right);
        var left = new[] { "a", "b", "c", "d" };
        left.InsertInto(2, "x", true);
        Assert.Equal(new[] { "b", "c", "x", "d" }, left);

        var pairs = new[] { (k: 2, v: "p"), (k: 1, v: "q"), (k: 2, v: "r"), (k: 0, v: "s") };
        // Sorting is stable: "p" and "r" share key 2 and keep their order in both directions.
        pairs.OrderBy(p => p.k);
        Assert.Equal(new[] { "s", "q", "p", "r" }, pairs.Select(p => p.v));
        pairs.OrderDescding(p => p.k);
        Assert.Equal(new[] { "p", "r", "q", "s" }, pairs.Select(p => p.v));
        // With ties, GetMax returns the first of them, "p".
        Assert.Equal("p", pairs.GetMax(p => p.k).v);
        Assert.Equal("s", pairs.GetMin(p => p.k).v);
    }

    [Fact]
    public void GetPairThrowsOnAMissUnlessToldNotTo()
    {
        var dic = new Dictionary<string, int> { { "one", 1 } };
        Assert.Throws<KeyNotFoundException>(() => dic.GetPair(p => p.Value == 2));
        // With false, a miss gives the default pair, whose string Key is null.
        Assert.Null(dic.GetPair(p => p.Value == 2, false).Key);
        Assert.False(new[] { 1, 2 }.TryFind(out var found, i => i > 5));
        // On a miss, the out value is left at the default, 0.
        Assert.Equal(0, found);
    }
}
