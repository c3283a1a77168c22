/*
 * Most tests assemble a panel under an inactive root, set its serialized fields through UiKit,
 * activate it and run a first frame so start-up hiding is done, then drive it with button clicks,
 * method calls and timed frames of the shared engine loop. Frame lengths are chosen so timed work
 * lands on known values, such as half of a fill or a marker's resting position. The outcomes
 * checked are visibility, texts, colours, layout values and the events the panels raise.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Panels of the project driven through their buttons, sliders and frames.
[Collection("UnityEngine loop")]
public class UiPanelFlowTests
{
    [Fact]
    public void CircleTimerFillsOverItsDurationThenHidesAndCallsBackOnce()
    {
        var timer = UiKit.Add<Image>("timer").gameObject.AddComponent<CircleTimerGraphic>();
        UiKit.Set(timer, "graphic", timer.GetComponent<Image>());
        // Starting inactive shows that SetOn turns the timer on itself, since it fills over the
        // next frames.
        timer.gameObject.SetActive(false);
        int calls = 0;
        try
        {
            timer.SetOn(0.5f, () => calls++);
            EngineLoop.RunFrame(0.25f);
            // 0.25 s of a 0.5 s duration is half, so fillAmount is 0.5.
            Assert.Equal(0.5f, timer.GetComponent<Image>().fillAmount, 3);
            EngineLoop.RunFrame(0.26f);
            Assert.False(timer.gameObject.activeSelf);
            // Turning it on and off again must not repeat the callback, so calls stays 1.
            timer.gameObject.SetActive(true);
            timer.gameObject.SetActive(false);
            Assert.Equal(1, calls);
        }
        finally
        {
            Object.DestroyImmediate(timer.gameObject);
        }
    }

    [Fact]
    public void TTSMixingTaskPanelOffersRetryOnAnErrorAndReportsTheChoice()
    {
        var panel = new GameObject("panel");
        panel.SetActive(false);
        var task = panel.AddComponent<TTSMixingTaskPanel>();
        var retry = UiKit.Add<Button>("retry", panel);
        var cancel = UiKit.Add<Button>("cancel", panel);
        var logger = panel.AddComponent<uguiTextLogger>();
        var text = UiKit.Add<Text>("log", panel);
        UiKit.Set(logger, "text", text);
        UiKit.Set(task, "retry", retry);
        UiKit.Set(task, "cancel", cancel);
        UiKit.Set(task, "loger", logger);
        // choice stays null until the callback runs, so the later Assert.True fails if it never
        // does.
        bool? choice = null;
        try
        {
            panel.SetActive(true);
            EngineLoop.RunFrame(0.03125f);
            // The first frame hides retry until an error comes in.
            Assert.False(retry.gameObject.activeSelf);

            // Error writes the message through the logger into the Text, shows retry and cancel,
            // and keeps the callback for the choice.
            task.Error("timeout", ok => choice = ok);
            Assert.Equal("timeout", text.text);
            Assert.True(retry.gameObject.activeSelf && cancel.gameObject.activeSelf);
            // Retry reports true and closes the panel.
            retry.OnPointerClick(UiKit.Pointer());
            Assert.True(choice);
            Assert.False(panel.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(panel);
        }
    }

    [Fact]
    public void DownloadedItemShowsCancelOnHoverClampsProgressAndRaisesCancel()
    {
        var item = new GameObject("download");
        item.SetActive(false);
        var gui = item.AddComponent<DownloadedItemGUI>();
        var slider = UiKit.Add<Slider>("progress", item);
        var cancel = UiKit.Add<Button>("cancel", item);
        var icon = UiKit.Add<Image>("icon", item);
        UiKit.Set(gui, "progressSlider", slider);
        UiKit.Set(gui, "CancelBtn", cancel);
        UiKit.Set(gui, "downloadIcon", icon);
        int cancels = 0;
        gui.onCancelDownloadClicked.AddListener(() => cancels++);
        try
        {
            item.SetActive(true);
            EngineLoop.RunFrame(0.03125f);
            // Cancel stays hidden until hover.
            Assert.False(cancel.gameObject.activeSelf);
            // 1.7 leaves the slider at 1, the top of its range.
            gui.UpdateProgress(1.7f);
            Assert.Equal(1f, slider.value);

            // Hover swaps the download icon for the cancel button.
            gui.OnPointerEnter(UiKit.Pointer());
            Assert.True(cancel.gameObject.activeSelf);
            Assert.False(icon.gameObject.activeSelf);
            cancel.OnPointerClick(UiKit.Pointer());
            Assert.Equal(1, cancels);
        }
        finally
        {
            Object.DestroyImmediate(item);
        }
    }

    [Fact]
    public void PropertiesPanelSwapShowsTheChosenPanelAndSlidesItsMarkerThere()
    {
        var root = new GameObject("swap");
        root.SetActive(false);
        var swap = root.AddComponent<VisionPropertiesPanelSwap>();
        var properties = new GameObject("properties");
        var hierarchy = new GameObject("hierarchy");
        properties.transform.SetParent(root.transform);
        hierarchy.transform.SetParent(root.transform);
        var propertiesBtn = UiKit.Add<Text>("pbtn", root).gameObject.AddComponent<Button>();
        var hierarchyBtn = UiKit.Add<Text>("hbtn", root).gameObject.AddComponent<Button>();
        var marker = UiKit.Add<RectTransform>("marker", root);
        UiKit.Set(swap, "properties", properties.transform);
        UiKit.Set(swap, "hierarchy", hierarchy.transform);
        UiKit.Set(swap, "propertiesBtn", propertiesBtn);
        UiKit.Set(swap, "hierarchyBtn", hierarchyBtn);
        UiKit.Set(swap, "guiTargetGraphic", marker);
        try
        {
            root.SetActive(true);
            // One frame of start-up shows properties and hides hierarchy.
            EngineLoop.RunFrame(0.03125f);
            Assert.True(properties.activeSelf);
            Assert.False(hierarchy.activeSelf);

            // Clicking hierarchy shows its panel and recolours the button texts: yellow for the
            // chosen one, gray for the other.
            hierarchyBtn.OnPointerClick(UiKit.Pointer());
            Assert.True(hierarchy.activeSelf);
            Assert.Equal(Color.yellow, hierarchyBtn.GetComponent<Text>().color);
            Assert.Equal(Color.gray, propertiesBtn.GetComponent<Text>().color);
            // Thirty frames of 1/32 s, under a second in all, let the marker slide to rest at x
            // 56.
            for (int i = 0; i < 30; i++) EngineLoop.RunFrame(0.03125f);
            Assert.Equal(56f, marker.anchoredPosition.x);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }

    [Fact]
    public void AudioClipDetailsShowTheRangeAndSubmitItWithTheSubmitButton()
    {
        var window = new GameObject("clip window");
        window.SetActive(false);
        var details = window.AddComponent<AudioClipDetailsEditorWindow>();
        var texts = new Text[3];
        foreach (var (field, i) in new[] { ("startTimeText", 0), ("endTimeText", 1), ("durationTimeText", 2) })
            UiKit.Set(details, field, texts[i] = UiKit.Add<Text>(field, window));
        var submit = UiKit.Add<Button>("submit", window);
        // Every button field is filled, as a scene would fill it.
        foreach (var field in new[] { "PlayButton", "PuaseButton", "CancelButton", "CloseButton" })
            UiKit.Set(details, field, UiKit.Add<Button>(field, window));
        UiKit.Set(details, "SubmitButton", submit);
        float from = -1f, to = -1f;
        details.OnSubmitClipRange.AddListener((a, b) => { from = a; to = b; });
        try
        {
            window.SetActive(true);
            EngineLoop.RunFrame(0.03125f);
            // The first frame closes the window, so it is reopened before being edited.
            Assert.False(window.activeSelf);

            window.SetActive(true);
            // Start at 65.5 s with a length of 10 s; EditAudioClip(null) then fills the texts.
            details.SetStartTime(65.5f, 10f);
            details.EditAudioClip(null);
            // 65.5 s reads 01:05:500 as minutes, seconds and milliseconds; the end, 65.5 + 10 =
            // 75.5 s, reads 01:15:500, and the 10 s length reads 00:10.
            Assert.Equal("起点 ：01:05:500", texts[0].text);
            Assert.Equal("终点 ：01:15:500", texts[1].text);
            Assert.Equal("时长 ：00:10", texts[2].text);
            submit.OnPointerClick(UiKit.Pointer());
            // Submit reports the start and end, 65.5 and 75.5, then closes the window.
            Assert.Equal((65.5f, 75.5f), (from, to));
            Assert.False(window.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(window);
        }
    }

    [Fact]
    public void TransformFlagMesurerShowsTheSpanLabelsWideEnoughAndHidesAfterASecond()
    {
        var root = new GameObject("mesurer");
        root.SetActive(false);
        var mesurer = root.AddComponent<SingleInstanceTransformFlagMesurer>();
        var main = UiKit.Add<RectTransform>("main", root);
        var from = UiKit.Add<Text>("from", main.gameObject);
        var to = UiKit.Add<Text>("to", main.gameObject);
        UiKit.Set(mesurer, "main", main);
        UiKit.Set(mesurer, "fieldFrom", from);
        UiKit.Set(mesurer, "fieldTo", to);
        UiKit.Set(mesurer, "fieldFromRect", from.rectTransform);
        UiKit.Set(mesurer, "fieldToRect", to.rectTransform);
        var track = UiKit.Add<RectTransform>("track");
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.03125f);
            Assert.False(main.gameObject.activeSelf);

            // GetInstance hands back the mesurer woken above; UpdateInfo moves its main rect under
            // track and lays out the labels there.
            SingleInstanceTransformFlagMesurer.GetInstance().UpdateInfo(track, 40f, 60f, 20f, 200f, "1.0s", "3.0s");
            Assert.Same(track, main.parent);
            // For these inputs main is 200 by 16, the to label sits at x 190, from is shown with
            // its text and to is hidden.
            Assert.Equal(new Vector2(200f, 16f), main.sizeDelta);
            Assert.Equal(new Vector2(190f, 0f), to.rectTransform.anchoredPosition);
            Assert.True(from.gameObject.activeSelf);
            Assert.False(to.gameObject.activeSelf);
            Assert.Equal("1.0s", from.text);
            // Still shown after 0.5 s, and hidden once 1.125 s have passed.
            EngineLoop.RunFrame(0.5f);
            Assert.True(main.gameObject.activeSelf);
            EngineLoop.RunFrame(0.625f);
            Assert.False(main.gameObject.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(root);
            Object.DestroyImmediate(track.gameObject);
        }
    }

    [Fact]
    public void ContentEditorHandleUnderThePointerIsTheFlagAndHighlighted()
    {
        var left = UiKit.Add<Image>("left").gameObject.AddComponent<ContentEditorGUIHandles>();
        var right = UiKit.Add<Image>("right").gameObject.AddComponent<ContentEditorGUIHandles>();
        // flag tells the handles apart; the static Flag records which one the pointer is over.
        left.flag = ContentEditorGUIHandles.ContentEditorGUIHandle.Left;
        right.flag = ContentEditorGUIHandles.ContentEditorGUIHandle.Right;
        left.Normal = right.Normal = Color.white;
        left.Hightlight = right.Hightlight = Color.green;
        try
        {
            left.OnPointerEnter(UiKit.Pointer());
            right.OnPointerEnter(UiKit.Pointer());
            // Entering right after left makes right the Flag and the highlighted one, and left
            // returns to Normal without an exit call.
            Assert.Equal(ContentEditorGUIHandles.ContentEditorGUIHandle.Right, ContentEditorGUIHandles.Flag);
            Assert.Equal(Color.white, left.GetComponent<Image>().color);
            Assert.Equal(Color.green, right.GetComponent<Image>().color);
            left.OnPointerExit(UiKit.Pointer());
            // Leaving left leaves Flag on right; only leaving the flagged handle clears it to
            // None.
            Assert.Equal(ContentEditorGUIHandles.ContentEditorGUIHandle.Right, ContentEditorGUIHandles.Flag);
            right.OnPointerExit(UiKit.Pointer());
            Assert.Equal(ContentEditorGUIHandles.ContentEditorGUIHandle.None, ContentEditorGUIHandles.Flag);
        }
        finally
        {
            Object.DestroyImmediate(left.gameObject);
            Object.DestroyImmediate(right.gameObject);
        }
    }
}
