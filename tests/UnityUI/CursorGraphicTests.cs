/*
 * Checks the cursor overlay. After some frames it becomes the shared CursorGraphic.instance, keeps
 * its named child cursors hidden, and sits at the mouse position times Player.ScreenPixelScale.
 * SetActive then shows only the child with that name, and an empty name hides them all.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel. That matters here because they all change
/// the same global Input and engine state.
/// </summary>
[Collection("UnityEngine loop")]
public class CursorGraphicTests
{
    [Fact]
    public void TheCursorOverlayFollowsTheMouseAndShowsOneNamedCursorAtATime()
    {
        var cursor = UiKit.Add<CursorGraphic>("cursor");
        var move = UiKit.Add<RectTransform>("move", cursor.gameObject).gameObject;
        var resize = UiKit.Add<RectTransform>("resize", cursor.gameObject).gameObject;
        try
        {
            Input.mousePosition = new Vector3(300, 200, 0);
            FrameKit.Frames();
            Assert.Same(cursor, CursorGraphic.instance);
            Assert.False(move.activeSelf);
            Assert.False(resize.activeSelf);
            Assert.Equal(new Vector2(300, 200) * Player.ScreenPixelScale, cursor.Rect.anchoredPosition);

            cursor.SetActive("move");
            Assert.True(move.activeSelf);
            cursor.SetActive("resize");
            Assert.False(move.activeSelf);
            Assert.True(resize.activeSelf);
            cursor.SetActive(string.Empty);
            Assert.False(resize.activeSelf);
        }
        finally
        {
            // Input is global to the loop, so the mouse goes back to the origin for the tests that
            // follow.
            Input.mousePosition = Vector3.zero;
            Object.DestroyImmediate(cursor.gameObject);
        }
    }
}
