/*
 * Checks hover tips, using a tips window built here. A PopupTipsText shows its text after three
 * 0.25 s frames of hover but not after two, and it uses the item entered last. The window becomes
 * fully visible two frames later and is transparent again three frames after leaving.
 * PopupTipsTextFollow does the same through its image's UserDetectable, and a mouse press and
 * release closes its tip.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTipsTextTests
{
    [Fact]
    public void HoveringLongEnoughShowsTheTipOfTheLastEnteredItemAndLeavingFadesIt()
    {
        var tips = TipsWindow(out var display);
        // Two items are hovered one after the other to show that the later one wins.
        var save = UiKit.Add<PopupTipsText>("save");
        var open = UiKit.Add<PopupTipsText>("open");
        UiKit.Set(save, "Text", "Save the scene");
        UiKit.Set(open, "Text", "Open a scene");
        try
        {
            EngineLoop.RunFrame(0.25f);
            save.OnPointerEnter(UiKit.Pointer());
            open.OnPointerEnter(UiKit.Pointer());
            // Two frames, half a second of hover, are not yet enough for the text.
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal("", display.text);
            EngineLoop.RunFrame(0.25f);
            // After the third frame the tip is the text of open, the item entered last.
            Assert.Equal("Open a scene", display.text);
            // The tip is placed and shown at the end of the second frame after.
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(1f, tips.GetComponent<CanvasGroup>().alpha);

            open.OnPointerExit(UiKit.Pointer());
            // Three frames, 0.75 s, after leaving, the window is fully transparent again.
            for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.25f);
            Assert.Equal(0f, tips.GetComponent<CanvasGroup>().alpha);
        }
        finally
        {
            Object.DestroyImmediate(tips);
            Object.DestroyImmediate(save.gameObject);
            Object.DestroyImmediate(open.gameObject);
        }
    }

    [Fact]
    public void AGraphicHoveredPastItsTimeShowsItsTipAndAClickClosesIt()
    {
        var tips = TipsWindow(out var display);
        var canvas = UiKit.Add<Canvas>("canvas");
        var icon = UiKit.Add<Image>("icon", canvas.gameObject);
        // The icon is inactive while the follow component is added and given its text, so when it
        // starts the text is already set.
        icon.gameObject.SetActive(false);
        var follow = icon.gameObject.AddComponent<PopupTipsTextFollow>();
        follow.SetText("Camera track");
        icon.gameObject.SetActive(true);
        try
        {
            EngineLoop.RunFrame(0.25f);
            // The image catches rays, so its hover comes from the pointer events.
            icon.GetComponent<UserDetectable>().OnPointerEnter(UiKit.Pointer());
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal("", display.text);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal("Camera track", display.text);
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(1f, tips.GetComponent<CanvasGroup>().alpha);

            // A press held for one frame and then released hides the tip by the next frame.
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame(0.25f);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(0f, tips.GetComponent<CanvasGroup>().alpha);
        }
        finally
        {
            // The button and the hover are reset even on failure, so the shared input and hover
            // state do not carry into other tests.
            Input.SetMouseButton(0, false);
            icon.GetComponent<UserDetectable>().OnPointerExit(UiKit.Pointer());
            Object.DestroyImmediate(tips);
            Object.DestroyImmediate(canvas.gameObject);
        }
    }

    // the scene's tips window: the text it sizes by and the text it shows
    static GameObject TipsWindow(out Text display)
    {
        var tips = new GameObject("tips", typeof(RectTransform));
        tips.SetActive(false);
        var tip = tips.AddComponent<VisionTipsText>();
        display = UiKit.Add<Text>("display", tips);
        UiKit.Set(tip, "sizeFilterText", UiKit.Add<Text>("size", tips));
        UiKit.Set(tip, "displayText", display);
        tips.SetActive(true);
        return tips;
    }
}
