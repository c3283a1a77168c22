/*
 * Tests that grouping selected screen items wraps them in one frame sized to their bounds, returns
 * the same group for the same set in any order, and moves the items out to a new group when the
 * set changes. The current group lives in the static currentGen, which is cleared in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ScreenObjectGroupTests
{
    /// <summary>
    /// Each item is 10×10 at the given anchored position, with a Text beside it.
    /// </summary>
    static TextItem Item(GameObject parent, float x, float y)
    {
        var item = UiKit.Add<TextItem>("text", parent);
        item.gameObject.AddComponent<Text>();
        var rect = (RectTransform)item.transform;
        rect.sizeDelta = new Vector2(10, 10);
        rect.anchoredPosition = new Vector2(x, y);
        return item;
    }

    [Fact]
    public void SelectedScreenItemsAreFramedByOneGroupThatIsKeptForTheSameSetAndReleasedForAnother()
    {
        var screen = new GameObject("screen", typeof(RectTransform));
        SceneObjectScreen group = null;
        try
        {
            var a = Item(screen, 0, 0);
            var b = Item(screen, 20, 0);
            // The items span x from −5 to 25 and y from −5 to 5, giving a frame centred at (10, 0)
            // of size 30×10, and both items are reparented into it.
            group = SceneObjectScreen.GetGroup(new SceneObjectScreen[] { a, b });
            var frame = (RectTransform)group.transform;
            Assert.Same(screen.transform, frame.parent);
            Assert.Equal(new Vector2(10, 0), frame.anchoredPosition);
            Assert.Equal(new Vector2(30, 10), frame.sizeDelta);
            Assert.Same(frame, a.transform.parent);
            Assert.Same(frame, b.transform.parent);

            // The same two items in reverse order return the same group instead of a new one.
            Assert.Same(group, SceneObjectScreen.GetGroup(new SceneObjectScreen[] { b, a }));

            var first = group;
            // A different set builds a new group; b returns to the screen, and a moves into a
            // 10×10 frame.
            group = SceneObjectScreen.GetGroup(new SceneObjectScreen[] { a });
            Assert.NotSame(first, group);
            Assert.Same(screen.transform, b.transform.parent);
            Assert.Same(group.transform, a.transform.parent);
            Assert.Equal(new Vector2(10, 10), ((RectTransform)group.transform).sizeDelta);
            // The old group is destroyed only after a frame runs, when Unity's == null turns true.
            EngineLoop.RunFrame();
            Assert.True(first == null);
        }
        finally
        {
            // currentGen is static, so it is cleared before the group is destroyed to keep later
            // tests from seeing it.
            UiKit.Set(typeof(SceneObjectScreen), "currentGen", null);
            if (group) Object.DestroyImmediate(group.gameObject);
            Object.DestroyImmediate(screen);
        }
    }
}
