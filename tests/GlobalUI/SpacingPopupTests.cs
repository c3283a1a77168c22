/*
 * Checks that the spacing popup clamps a typed value through its slider. The popup's own min and
 * max of 0 and 2 override the slider's range of -10 to 10. The field keeps showing what was typed
 * until the next frame, when it shows the value the popup kept.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SpacingPopupTests
{
    [Fact]
    public void ATypedSpacingIsClampedThroughTheSliderAndTheFieldShowsTheKeptValueNextFrame()
    {
        var go = new GameObject("spacing", typeof(RectTransform));
        try
        {
            var pop = go.AddComponent<PropertyPop_Spacing>();
            var slider = UiKit.Add<Slider>("slider", go);
            slider.minValue = -10;
            slider.maxValue = 10;
            var field = UiKit.Add<GaldaNixDrawer_NumberField>("field", go);
            UiKit.Set(pop, "slider", slider);
            UiKit.Set(pop, "field", field);
            UiKit.Set(pop, "titile", UiKit.Add<Text>("title", go));
            pop.min = 0;
            pop.max = 2;
            EngineLoop.RunFrame();

            field.Value = 5;
            // 5 is over the popup's max of 2, so the slider and the popup both hold 2.
            Assert.Equal(2f, slider.value);
            Assert.Equal(2f, pop.value);
            // In the same frame the field still shows the typed 5.
            Assert.Equal(5f, field.Value);
            EngineLoop.RunFrame();
            Assert.Equal(2f, field.Value);
            slider.value = 0.5f;
            EngineLoop.RunFrame();
            // A slider move reaches the field on the next frame as well.
            Assert.Equal(0.5f, field.Value);
        }
        finally { Object.DestroyImmediate(go); }
    }
}
