/*
 * Checks that a drag graphic the pointer has entered moves its parent window by the mouse's travel
 * between press and release. It also checks that the static IsDraging flag clears once the button
 * is released.
 */
using UnityEngine;
using Xunit;

public class DragMoveGraphicTests
{
    [Fact]
    public void APressWhileThePointerIsOnTheGraphicDragsItsParentUntilRelease()
    {
        var window = new GameObject("window", typeof(RectTransform));
        window.transform.position = new Vector3(200, 200, 0);
        var bar = UiKit.Add<UserDragMoveObjectGraphic>("bar", window);
        // One frame lets the new component start before any input is fed.
        EngineLoop.RunFrame();
        try
        {
            Input.mousePosition = new Vector3(100, 100, 0);
            bar.OnPointerEnter(UiKit.Pointer());
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.mousePosition = new Vector3(130, 90, 0);
            EngineLoop.RunFrame();
            Assert.True(UserDragMoveObjectGraphic.IsDraging);
        }
        finally
        {
            Input.SetMouseButton(0, false);
        }
        EngineLoop.RunFrame();
        Assert.False(UserDragMoveObjectGraphic.IsDraging);
        Input.mousePosition = new Vector3(160, 90, 0);
        EngineLoop.RunFrame();
        // The travel from (100, 100) to (130, 90) is (30, -10), so (200, 200) becomes (230, 190).
        // The move to (160, 90) after release is ignored.
        Assert.Equal(new Vector3(230, 190, 0), window.transform.position);
        bar.OnPointerExit(UiKit.Pointer());
        Object.DestroyImmediate(window);
    }
}
