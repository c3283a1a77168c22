/*
 * Checks that the light height row keeps its slider, its number field and the property in step.
 * The slider spans 0 to 180, and a typed value past that range is clamped by the slider for all
 * three.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class LightHeightRowTests
{
    [Fact]
    public void TheSliderAndTheNumberWriteTheSameHeightWithinHalfATurn()
    {
        var go = new GameObject("light height", typeof(RectTransform));
        try
        {
            var row = go.AddComponent<GaldaNixDrawer_LightHeight>();
            var field = UiKit.Add<GaldaNixDrawer_NumberField>("field", go);
            var slider = UiKit.Add<Slider>("slider", go);
            UiKit.Set(row, "field", field);
            UiKit.Set(row, "slider", slider);
            var height = new GaldaNix_LightHeight { Value = 45 };
            row.SetProperty(height);
            // The range is half that of the direction row, and 45 shows in both controls.
            Assert.Equal((0f, 180f, 45f, 45f), (slider.minValue, slider.maxValue, slider.value, field.Value));
            slider.value = 120;
            Assert.Equal((120f, 120f), (height.Value, field.Value));
            // 200 is over the maximum of 180, so all three read 180.
            field.Value = 200;
            Assert.Equal((180f, 180f, 180f), (slider.value, height.Value, field.Value));
        }
        finally { Object.DestroyImmediate(go); }
    }
}
