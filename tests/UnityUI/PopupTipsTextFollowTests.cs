using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTipsTextFollowTests
{
    [Fact]
    public void AGraphicHoveredPastItsTimeShowsItsTipAndAClickClosesIt()
    {
        var tips = new GameObject("tips", typeof(RectTransform));
        tips.SetActive(false);
        var tip = tips.AddComponent<VisionTipsText>();
        var display = UiKit.Add<Text>("display", tips);
        UiKit.Set(tip, "sizeFilterText", UiKit.Add<Text>("size", tips));
        UiKit.Set(tip, "displayText", display);
        tips.SetActive(true);
        var canvas = UiKit.Add<Canvas>("canvas");
        var icon = UiKit.Add<Image>("icon", canvas.gameObject);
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

            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame(0.25f);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(0f, tips.GetComponent<CanvasGroup>().alpha);
        }
        finally
        {
            Input.SetMouseButton(0, false);
            icon.GetComponent<UserDetectable>().OnPointerExit(UiKit.Pointer());
            Object.DestroyImmediate(tips);
            Object.DestroyImmediate(canvas.gameObject);
        }
    }
}
