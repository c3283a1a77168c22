/*
 * Tests that InfinityScrollDragableListBase only creates items for the entries on screen, and
 * binds those same items to new entries when the offset moves. It does this through a subclass
 * over 50 strings that records every item it creates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class InfinityScrollDragableListTests
{
    private class Item : InfinityScrollDragableItem<string> { }

    private class List : InfinityScrollDragableListBase<string>
    {
        /// <summary>
        /// Every item made is recorded here, so the test can count creations and read the entry
        /// each item shows.
        /// </summary>
        public readonly List<Item> Created = new List<Item>();
        public string[] Data = Enumerable.Range(0, 50).Select(i => "clip" + i).ToArray();
        public override InfinityScrollDragableItem<string> CreateItemPreview()
        {
            var item = UiKit.Add<Item>("item", gameObject);
            Created.Add(item);
            return item;
        }
        public override string[] GetData() => Data;
    }

    [Fact]
    public void OnlyOnScreenEntriesGetItemsAndScrollingReusesTheOnesThatLeft()
    {
        var list = UiKit.Add<List>("list");
        UiKit.Set(list, "ScreenBlank", new RectOffset());
        list.childSize = new Vector2(100, 100);
        list.Spacing = new Vector2(10, 10);
        // LockRow with Row = 2 fixes two entries a row instead of fitting the width.
        list.LockRow = true;
        list.Row = 2;
        try
        {
            // Rows of 110 px on a 1080 px screen: ten rows, twenty entries.
            list.Redisplay();
            // shown is a lazy query, so each time it is enumerated it reads the items as they are
            // at that moment, the second Redisplay included.
            var shown = list.Created.Where(i => i.gameObject.activeSelf);
            Assert.Equal(Enumerable.Range(0, 20), shown.Select(i => i.DataIndex).OrderBy(i => i));
            Assert.All(shown, i => Assert.Equal("clip" + i.DataIndex, i.Data));

            // Five rows further down: entries 10..29, on the same twenty items.
            list.DynamicOffset = new Vector2(0, 550);
            list.Redisplay();
            // The count is still 20, so no item was created: the items that left the top were
            // bound to the new entries.
            Assert.Equal(20, list.Created.Count);
            Assert.Equal(Enumerable.Range(10, 20), shown.Select(i => i.DataIndex).OrderBy(i => i));
            Assert.All(shown, i => Assert.Equal("clip" + i.DataIndex, i.Data));
        }
        finally
        {
            Object.DestroyImmediate(list.gameObject);
        }
    }
}
