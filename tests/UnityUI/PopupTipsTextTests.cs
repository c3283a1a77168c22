using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTipsTextTests
{
    [Fact]
    public void HoveringLongEnoughShowsTheTipOfTheLastEnteredItemAndLeavingFadesIt()
    {
        var tips = new GameObject("tips", typeof(RectTransform));
        tips.SetActive(false);
        var tip = tips.AddComponent<VisionTipsText>();
        var display = UiKit.Add<Text>("display", tips);
        UiKit.Set(tip, "sizeFilterText", UiKit.Add<Text>("size", tips));
        UiKit.Set(tip, "displayText", display);
        tips.SetActive(true);
        var save = UiKit.Add<PopupTipsText>("save");
        var open = UiKit.Add<PopupTipsText>("open");
        UiKit.Set(save, "Text", "Save the scene");
        UiKit.Set(open, "Text", "Open a scene");
        try
        {
            EngineLoop.RunFrame(0.25f);
            save.OnPointerEnter(UiKit.Pointer());
            open.OnPointerEnter(UiKit.Pointer());
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal("", display.text);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal("Open a scene", display.text);
            // The tip is placed and shown at the end of the second frame after.
            EngineLoop.RunFrame(0.25f);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(1f, tips.GetComponent<CanvasGroup>().alpha);

            open.OnPointerExit(UiKit.Pointer());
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
}
