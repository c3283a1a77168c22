/*
 * Drives the EditorUIResizeLow divider through begin, drag and end events. It checks that the
 * divider's y becomes the scene view's bottom padding, held between a lower and an upper bound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineDividerDragTests
{
    [Fact]
    public void DraggingTheDividerSetsTheSceneViewsBottomWithinItsLimits()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var divider = UiKit.Add<Image>("divider", canvas).gameObject.AddComponent<EditorUIResizeLow>();
        divider.Rect.anchoredPosition = new Vector2(0, 200);
        var view = new GameObject("scene view").AddComponent<SceneMainRectToCamera>();
        EngineLoop.RunFrame();
        try
        {
            PointerEventData e = UiKit.Pointer();
            e.pressPosition = new Vector2(700, 200);
            divider.OnBeginDrag(e);
            // The divider follows the pointer's y (350) while its x stays 0. The scene rect height
            // is then the screen height less those 350.
            e.position = new Vector2(760, 350);
            divider.OnDrag(e);
            Assert.Equal(new Vector2(0, 350), divider.Rect.anchoredPosition);
            Assert.Equal(350, view.Padding.bottom);
            Assert.Equal(Screen.height - 350f, SceneMainRectToCamera.RectSize.y);

            // A pointer far above the canvas holds the padding at 810.
            e.position = new Vector2(700, 2000);
            divider.OnDrag(e);
            Assert.Equal(810, view.Padding.bottom);
            // A pointer far below it holds both the divider and the padding at 43 once the drag
            // ends.
            e.position = new Vector2(700, -400);
            divider.OnDrag(e);
            divider.OnEndDrag(e);
            Assert.Equal(43f, divider.Rect.anchoredPosition.y);
            Assert.Equal(43, view.Padding.bottom);
        }
        finally
        {
            Object.DestroyImmediate(view.gameObject);
            Object.DestroyImmediate(canvas);
        }
    }
}
