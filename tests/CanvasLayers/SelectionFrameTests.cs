/*
 * Tests the selection frame: it spans every selected graphic's bounds in the active layer's
 * canvas, scales them to the size of the view, and hides when nothing is selected. A VisionEditor
 * is built uninitialized with only its canvas editor set and is swapped into the static Editor,
 * which is restored in finally.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SelectionFrameTests
{
    [Fact]
    public void TheFrameSpansAllSelectedGraphicsScaledFromTheLayerToTheViewAndHidesWithNone()
    {
        var before = VisionEditor.Editor;
        // GetUninitializedObject skips the constructor, so only normalEditors is set, by hand.
        var editors = (VisionEditor)FormatterServices.GetUninitializedObject(typeof(VisionEditor));
        var canvasEditor = new CanvasLayerEditor();
        UiKit.Set(editors, "normalEditors", new List<IEditor> { canvasEditor });
        UiKit.Set(typeof(VisionEditor), "Editor", editors);
        var layer = UiKit.Add<CanvasLayerCustom>("layer");
        var view = new GameObject("view", typeof(RectTransform));
        try
        {
            var canvas = UiKit.Add<Canvas>("canvas", layer.gameObject);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            UiKit.Set(layer, "m_canvas", canvas);
            UiKit.Set(canvasEditor, "activeCanvas", layer);
            ((RectTransform)view.transform).sizeDelta = new Vector2(960, 540);
            var frame = UiKit.Add<CanvasLayerSelectorRectangleGui>("frame", view);
            var a = UiKit.Add<VisionImageBehaviour>("a", canvas.gameObject);
            var b = UiKit.Add<VisionImageBehaviour>("b", canvas.gameObject);
            a.Rect.sizeDelta = new Vector2(100, 100);
            b.Rect.sizeDelta = new Vector2(200, 50);
            b.Rect.anchoredPosition = new Vector2(300, 200);
            // The non-public constructor is reached through Activator with nonPublic set to true.
            var selected = (CanvasLayerSelectorRectangle)System.Activator.CreateInstance(typeof(CanvasLayerSelectorRectangle), true);
            UiKit.Set(frame, "Parent", selected);
            selected.targets = new VisionGraphicBehaviour[] { a, b };
            UiKit.Call(frame, "Redraw");
            // from (-50,-50) to (400,225), at half size
            Assert.Equal(new Vector2(87.5f, 43.75f), frame.Rect.anchoredPosition);
            Assert.Equal(new Vector2(225, 137.5f), frame.Rect.sizeDelta);
            selected.targets = new VisionGraphicBehaviour[0];
            UiKit.Call(frame, "Redraw");
            // With an empty target list the frame is deactivated.
            Assert.False(frame.gameObject.activeSelf);
        }
        finally
        {
            UiKit.Set(typeof(VisionEditor), "Editor", before);
            Object.DestroyImmediate(layer.gameObject);
            Object.DestroyImmediate(view);
        }
    }
}
