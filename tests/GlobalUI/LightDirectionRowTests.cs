/*
 * Checks that the light direction row keeps its slider, its number field and the property in step.
 * An edit to either control reaches the other two at once, with no frame run. A typed value past
 * the slider's 0 to 360 range is clamped by the slider, and the clamped value is what all three
 * hold.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class LightDirectionRowTests
{
    [Fact]
    public void TheSliderAndTheNumberWriteTheSameDirectionAndTheSliderHoldsItWithinAFullTurn()
    {
        var go = new GameObject("light direction", typeof(RectTransform));
        try
        {
            var row = go.AddComponent<GaldaNixDrawer_LightDirection>();
            var field = UiKit.Add<GaldaNixDrawer_NumberField>("field", go);
            var slider = UiKit.Add<Slider>("slider", go);
            UiKit.Set(row, "field", field);
            UiKit.Set(row, "slider", slider);
            var direction = new GaldaNix_LightDirection { Value = 90 };
            row.SetProperty(direction);
            // SetProperty sets the slider's range to 0..360 and shows the property's 90 in both
            // controls.
            Assert.Equal((0f, 360f, 90f, 90f), (slider.minValue, slider.maxValue, slider.value, field.Value));

            slider.value = 180;
            Assert.Equal(180f, direction.Value);
            Assert.Equal(180f, field.Value);
            field.Value = 30;
            Assert.Equal(30f, direction.Value);
            Assert.Equal(30f, slider.value);
            // 400 is past the slider's maximum, so 360 comes back to the property and to the field
            // itself.
            field.Value = 400;
            Assert.Equal(360f, slider.value);
            Assert.Equal(360f, direction.Value);
            Assert.Equal(360f, field.Value);
        }
        finally { Object.DestroyImmediate(go); }
    }
}
