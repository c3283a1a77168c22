/*
 * Drives a UIButton through hover, disable and enable, checking its state, the colour its Image's
 * renderer fades to, the colour of a listed UIButtonColorImage item, and that clicks reach OnClick
 * only while the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class UIButtonStateTests
{
    [Fact]
    public void AButtonFadesToItsHoverColourAndWhenDisabledGreysItsItemsAndIgnoresClicks()
    {
        var go = new GameObject("button", typeof(RectTransform));
        // Inactive so ColorItems is filled before the button wakes, as a scene load would fill it.
        go.SetActive(false);
        var image = go.AddComponent<Image>();
        var button = go.AddComponent<UIButton>();
        var icon = UiKit.Add<UIButtonColorImage>("icon", go);
        UiKit.Set(button, "ColorItems", new UIButtonColorItem[] { icon });
        int clicks = 0;
        button.OnClick.AddListener(() => clicks++);
        try
        {
            go.SetActive(true);
            EngineLoop.RunFrame(0.02f);

            button.OnPointerEnter(UiKit.Pointer());
            Assert.Equal(UIButtonState.Hovered, button.State);
            // Ten frames of 0.05 s give the fade half a second to reach the hover colour.
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(0.05f);
            Assert.Equal(new Color(0.376f, 0.572f, 0.906f), image.canvasRenderer.GetColor());

            button.DisalbeEnable();
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(0.05f);
            Assert.Equal(UIButtonState.Disabled, button.State);
            Assert.Equal(new Color(.5f, .5f, .5f, .5f), icon.GetComponent<Image>().canvasRenderer.GetColor());
            button.OnPointerClick(UiKit.Pointer());
            Assert.Equal(0, clicks);

            // The pointer never left, so after re-enabling the button is back in Hovered.
            button.Enable();
            button.OnPointerClick(UiKit.Pointer());
            Assert.Equal(1, clicks);
            Assert.Equal(UIButtonState.Hovered, button.State);
        }
        finally
        {
            Object.DestroyImmediate(go);
        }
    }
}
