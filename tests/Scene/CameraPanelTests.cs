/*
 * Checks three camera editor widgets. The time view shows the play time as a fraction of
 * Player.CaptureMaxLength and clamps the scrollbar. A mode tab starts in its inactive colour. Each
 * mouse button sets its own marker's state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraPanelTests
{
    [Fact]
    public void TheTimeSliderShowsThePlayTimeAsAShareOfTheCaptureLengthAndTheScrollbarStaysInRange()
    {
        var go = new GameObject("camera time", typeof(RectTransform));
        // Player.Time.time is shared state, so it is saved here and restored in finally.
        float time = Player.Time.time;
        try
        {
            var view = go.AddComponent<CameraEditorTimeRepresent>();
            var slider = UiKit.Add<Slider>("slider", go);
            var scroll = UiKit.Add<Scrollbar>("scroll", go);
            UiKit.Set(view, "timeSlider", slider);
            UiKit.Set(view, "timeLineScroll", scroll);
            // A time of a quarter of the capture length should put the slider at 0.25 after one
            // frame.
            Player.Time.time = Player.CaptureMaxLength / 4f;
            EngineLoop.RunFrame();
            Assert.Equal(0.25f, slider.value, 4);
            // A size of 1.5 and a value of −0.5 are both outside the scrollbar's 0–1 range and are
            // expected as 1 and 0.
            UiKit.Call(view, "SetValue", 1.5f, -0.5f);
            Assert.Equal((1f, 0f), (scroll.size, scroll.value));
        }
        finally { Player.Time.time = time; Object.DestroyImmediate(go); }
    }

    [Fact]
    public void ACameraModeTabStartsInTheInactiveColour()
    {
        var tab = UiKit.Add<CameraModeTypeTab>("tab");
        try
        {
            var icon = UiKit.Add<Image>("icon", tab.gameObject);
            UiKit.Set(tab, "graphics", new Graphic[] { icon });
            UiKit.Set(tab, "activeColor", Color.yellow);
            UiKit.Set(tab, "deactivedColor", Color.gray);
            // One frame lets the tab apply its start colour before SetItemActive switches the icon
            // to the active colour.
            EngineLoop.RunFrame();
            Assert.Equal(Color.gray, icon.color);
            tab.SetItemActive();
            Assert.Equal(Color.yellow, icon.color);
        }
        finally { Object.DestroyImmediate(tab.gameObject); }
    }

    [Fact]
    public void EachMouseButtonLightsItsOwnMarker()
    {
        var mouse = UiKit.Add<MouseButtonGraphic>("mouse");
        try
        {
            var marks = new MouseButtonState[3];
            string[] names = { "Left", "Mid", "Right" };
            for (int i = 0; i < 3; i++)
            {
                // Left, Mid and Right are the component's field names. Each marker gets an empty
                // children array so setting its state has no nested markers to pass on to.
                UiKit.Set(mouse, names[i], marks[i] = UiKit.Add<Image>(names[i], mouse.gameObject).gameObject.AddComponent<MouseButtonState>());
                UiKit.Set(marks[i], "children", new MouseButtonState[0]);
            }
            mouse.SetButtonState(UnityEngine.UIElements.MouseButton.MiddleMouse, MouseButtonState.MouseKeyState.Active);
            mouse.SetButtonState(UnityEngine.UIElements.MouseButton.RightMouse, MouseButtonState.MouseKeyState.Highlight);
            Assert.Equal(MouseButtonState.MouseKeyState.Active, marks[1].ActiveState);
            Assert.Equal(MouseButtonState.MouseKeyState.Highlight, marks[2].ActiveState);
            // The left button was never set, so its marker is expected to stay Normal.
            Assert.Equal(MouseButtonState.MouseKeyState.Normal, marks[0].ActiveState);
        }
        finally { Object.DestroyImmediate(mouse.gameObject); }
    }
}
