/*
 * Checks UI components that depend on the event system, RectTransform layout or several controls
 * wired together. The cases are creating a missing EventSystem after a delay, stretching a canvas
 * over its parent, a label switched by clicks, the speech volume and rate fields with their
 * sliders, and a timed tip box. Objects whose components read their fields at start-up are built
 * inactive, wired through UiKit.Set and only then activated, because Unity runs Awake and OnEnable
 * only once a GameObject is active. Time is advanced with EngineLoop.RunFrame, and everything made
 * is destroyed in finally.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// UI jobs that need the event system, the layout of a canvas or fields and sliders working together.
[Collection("UnityEngine loop")]
public class UiSystemTests
{
    [Fact]
    public void EventSystemCheckerMakesAnEventSystemASecondAfterFindingNone()
    {
        var canvas = UiKit.Add<Canvas>("canvas");
        canvas.gameObject.AddComponent<EventSystemChecker>();
        EventSystem made = null;
        try
        {
            // The first frame finds no EventSystem, and the one-second wait counts from here.
            EngineLoop.RunFrame(0.03125f);
            // After 0.5 s more the wait has not run out, so there is still none.
            EngineLoop.RunFrame(0.5f);
            Assert.Null(EventSystem.current);
            // After another 0.625 s, 1.125 s in all, the checker has made one.
            EngineLoop.RunFrame(0.625f);
            made = EventSystem.current;
            Assert.NotNull(made);
            Assert.NotNull(made.GetComponent<StandaloneInputModule>());
        }
        finally
        {
            Object.DestroyImmediate(canvas.gameObject);
            // The created EventSystem is not under the canvas, so it has to be destroyed
            // separately.
            if (made != null) Object.DestroyImmediate(made.gameObject);
        }
    }

    [Fact]
    public void FullSizeCanvasStretchesOverItsParentEveryFrame()
    {
        var parent = UiKit.Add<RectTransform>("screen");
        parent.sizeDelta = new Vector2(640f, 360f);
        var full = UiKit.Add<FullSizeCanvas>("full", parent.gameObject);
        var rect = (RectTransform)full.transform;
        // A non-zero offset is set so the test can show that the component puts it back to zero.
        rect.anchoredPosition = new Vector2(30f, 30f);
        try
        {
            EngineLoop.RunFrame(0.03125f);
            // The rect covers the whole 640 × 360 parent, centred on its pivot, so it starts at
            // -320, -180.
            Assert.Equal(new Rect(-320f, -180f, 640f, 360f), rect.rect);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);
        }
        finally
        {
            Object.DestroyImmediate(parent.gameObject);
        }
    }

    [Fact]
    public void UserSwitchTextFlipsItsTextOnEachClick()
    {
        var text = UiKit.Add<Text>("switch");
        var sw = text.gameObject.AddComponent<UserSwitchText>();
        sw.TrueStateMonoTxt = "on";
        sw.FalseStateMonoTxt = "off";
        try
        {
            EngineLoop.RunFrame(0.03125f);
            // Before any click the switch is false and shows FalseStateMonoTxt.
            Assert.Equal("off", text.text);
            // The click is sent through ExecuteEvents as a real pointer click would be, and the
            // text has changed by the next frame.
            ExecuteEvents.Execute(text.gameObject, UiKit.Pointer(), ExecuteEvents.pointerClickHandler);
            EngineLoop.RunFrame(0.03125f);
            Assert.Equal("on", text.text);
        }
        finally
        {
            Object.DestroyImmediate(text.gameObject);
        }
    }

    [Fact]
    public void TTSToneFieldsAndSlidersFollowEachOtherWithinTheirRanges()
    {
        var root = new GameObject("tone");
        // The root stays inactive while fields are wired, so TTSConfigTougue's start-up code finds
        // them all set.
        root.SetActive(false);
        var tone = root.AddComponent<TTSConfigTougue>();
        var volume = UiKit.Add<Slider>("volume", root);
        var speech = UiKit.Add<Slider>("speech", root);
        var volumeField = UiKit.Add<InputField>("volumeField", root);
        var speechField = UiKit.Add<InputField>("speechField", root);
        UiKit.Set(tone, "volume", volume);
        UiKit.Set(tone, "speech", speech);
        UiKit.Set(tone, "volumeField", volumeField);
        UiKit.Set(tone, "speechField", speechField);
        int changes = 0;
        tone.onValueChanged.AddListener(() => changes++);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.03125f);
            // On activation the fields show the slider values, 50 for volume, and onValueChanged
            // fires once.
            Assert.Equal("50", volumeField.text);
            Assert.Equal(1, changes);

            volumeField.ActivateInputField();
            volumeField.text = "150";
            // Ending the edit clamps 150 to the volume maximum of 100 and writes that back into
            // the field.
            volumeField.DeactivateInputField();
            Assert.Equal(100, tone.Volume);
            Assert.Equal("100", volumeField.text);

            speechField.ActivateInputField();
            speechField.text = "-25000";
            // Holding Return for one frame submits the speech field and takes its focus away.
            Input.SetKey(KeyCode.Return, true);
            EngineLoop.RunFrame(0.03125f);
            Input.SetKey(KeyCode.Return, false);
            Assert.False(speechField.isFocused);
            // -25000 is clamped to the lowest rate, -250. The change count reaches 3: activation,
            // volume and speech.
            Assert.Equal(-250, tone.SpeechRate);
            Assert.Equal(3, changes);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }

    [Fact]
    public void VisionTipsTextShowsATipAtItsCornerThenFadesItOut()
    {
        var tips = new GameObject("tips", typeof(RectTransform));
        // The object is built inactive so the tip's fields are wired before it starts.
        tips.SetActive(false);
        var tip = tips.AddComponent<VisionTipsText>();
        var size = UiKit.Add<Text>("size", tips);
        var display = UiKit.Add<Text>("display", tips);
        UiKit.Set(tip, "sizeFilterText", size);
        UiKit.Set(tip, "displayText", display);
        var rect = (RectTransform)tips.transform;
        rect.sizeDelta = new Vector2(200f, 40f);
        try
        {
            tips.SetActive(true);
            // The first ShowTip succeeds. A second call while a tip is showing is refused and
            // keeps the first text.
            Assert.True(VisionTipsText.ShowTip("saved", 0.5f, 0.25f, new Vector2(10f, 10f), VisionTipsText.Pointer.topleft));
            Assert.False(VisionTipsText.ShowTip("again"));
            Assert.Equal("saved", display.text);
            EngineLoop.RunFrame(0.125f);
            EngineLoop.RunFrame(0.125f);
            // After 0.25 s the tip is fully shown.
            Assert.Equal(1f, tips.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(Vector2.up, rect.anchorMin);
            // The top-left placement matches the offset plus half the 200 × 40 size: x = 10 + 100
            // = 110, y = -(10 + 20) = -30.
            Assert.Equal(new Vector2(110f, -30f), rect.anchoredPosition);
            for (int i = 0; i < 4; i++) EngineLoop.RunFrame(0.125f);
            // Six frames make 0.75 s, the 0.5 and 0.25 given to ShowTip together, and by then the
            // tip has faded to alpha 0.
            Assert.Equal(0f, tips.GetComponent<CanvasGroup>().alpha);
        }
        finally
        {
            Object.DestroyImmediate(tips);
        }
    }
}
