/*
 * Tests four editor UI components wired up by hand, with private fields set through UiKit.
 * UINumberBoxSliderF keeps its Slider and InputField in step and clamps typed values to its
 * maximum. CamerasGroupEditorFlagButtonContainer raises its CanvasGroup alpha from 0.5 to 1 only
 * while hovered. EditorOperateMask starts hidden, and its static SetON and SetOFF toggle
 * visibility and raycast blocking. SelectionClickable draws its SelectionRectangle on drag only
 * once a VAEditor2D singleton is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class EditorInputTests
{
    [Fact]
    public void TheSliderAndTheNumberBoxFollowEachOtherWithinTheBoxsRange()
    {
        var go = new GameObject("size", typeof(RectTransform));
        try
        {
            // The object stays inactive while fields are set, so the component's startup runs on
            // SetActive(true) with the range and default already in place.
            go.SetActive(false);
            var box = go.AddComponent<UINumberBoxSliderF>();
            box.valueSlider = UiKit.Add<Slider>("slider", go);
            box.valueInputField = UiKit.Add<InputField>("text", go);
            UiKit.Set(box, "m_MaxValue", 10f);
            UiKit.Set(box, "m_DefaultValue", 4f);
            go.SetActive(true);
            EngineLoop.RunFrame();
            // Only max and default were set, so min 0 is the component's own default.
            Assert.Equal((0f, 10f, 4f), (box.valueSlider.minValue, box.valueSlider.maxValue, box.valueSlider.value));

            box.valueSlider.value = 7f;
            // Moving the slider updates Value and writes the number with two decimals into the
            // text box.
            Assert.Equal(7f, box.Value);
            Assert.Equal("7.00", box.valueInputField.text);
            // 20 is past the max of 10, so both the value and the slider are clamped to 10.
            box.valueInputField.onEndEdit.Invoke("20");
            Assert.Equal(10f, box.Value);
            Assert.Equal(10f, box.valueSlider.value);
        }
        finally { Object.DestroyImmediate(go); }
    }

    [Fact]
    public void TheCameraFlagButtonsAreDimmedButWhileHovered()
    {
        var go = new GameObject("flags", typeof(RectTransform));
        try
        {
            go.SetActive(false);
            var buttons = go.AddComponent<CamerasGroupEditorFlagButtonContainer>();
            var group = go.AddComponent<CanvasGroup>();
            // The group is assigned before activation, so the dimmed 0.5 alpha is applied when the
            // object turns on.
            UiKit.Set(buttons, "group", group);
            go.SetActive(true);
            Assert.Equal(0.5f, group.alpha);
            buttons.OnPointerEnter(UiKit.Pointer());
            Assert.Equal(1f, group.alpha);
            buttons.OnPointerExit(UiKit.Pointer());
            Assert.Equal(0.5f, group.alpha);
        }
        finally { Object.DestroyImmediate(go); }
    }

    [Fact]
    public void TheOperateMaskStartsHiddenAndBlocksInputOnlyWhileOn()
    {
        var go = new GameObject("operate mask", typeof(RectTransform), typeof(CanvasGroup));
        try
        {
            var mask = go.AddComponent<EditorOperateMask>();
            var group = go.GetComponent<CanvasGroup>();
            // After one frame the mask has hidden itself and cleared alpha, raycast blocking and
            // interactability.
            EngineLoop.RunFrame();
            Assert.False(go.activeSelf);
            Assert.Equal((0f, false, false), (group.alpha, group.blocksRaycasts, group.interactable));
            EditorOperateMask.SetON();
            Assert.True(go.activeSelf);
            Assert.Equal((1f, true, true), (group.alpha, group.blocksRaycasts, group.interactable));
            // Turning off hides the object and stops blocking raycasts.
            EditorOperateMask.SetOFF();
            Assert.False(go.activeSelf);
            Assert.False(group.blocksRaycasts);
        }
        finally { Object.DestroyImmediate(go); EditorOperateMask.singleton = null; }
    }

    [Fact]
    public void ADragDrawsTheSelectionBoxOnlyWhileThe2DEditorIsOn()
    {
        var area = new GameObject("area", typeof(RectTransform));
        var editor2D = new GameObject("2d editor");
        try
        {
            var box = UiKit.Add<SelectionRectangle>("box", area);
            box.gameObject.AddComponent<Image>();
            UiKit.Add<Image>("frame", box.gameObject);
            var clickable = area.AddComponent<SelectionClickable>();
            UiKit.Set(clickable, "rectangle", box);
            EngineLoop.RunFrame();
            // Drag from (400,400) to (384,413): dx is -16 and dy is +13, which gives the 16 by 13
            // size asserted below.
            var drag = new PointerEventData(null) { pressPosition = new Vector2(400, 400), position = new Vector2(384, 413) };

            clickable.OnBeginDrag(drag);
            clickable.OnDrag(drag);
            // No VAEditor2D singleton is set yet, so the drag leaves the box untouched.
            Assert.Equal(Vector2.zero, box.Rect.anchoredPosition);

            // Inactive before AddComponent, so VAEditor2D's own startup does not run; the test
            // sets singleton directly and clears it in finally.
            editor2D.SetActive(false);
            UiKit.Set(typeof(VAEditor2D), "singleton", editor2D.AddComponent<VAEditor2D>());
            clickable.OnBeginDrag(drag);
            clickable.OnDrag(drag);
            clickable.OnEndDrag(drag);
            Assert.Equal(new Vector2(10, 77), box.Rect.anchoredPosition);
            Assert.Equal(new Vector2(16, 13), box.Rect.sizeDelta);
        }
        finally
        {
            UiKit.Set(typeof(VAEditor2D), "singleton", null);
            Object.DestroyImmediate(area);
            Object.DestroyImmediate(editor2D);
        }
    }
}
