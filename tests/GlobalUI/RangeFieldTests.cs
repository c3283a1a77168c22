using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class RangeFieldTests
{
    [Fact]
    public void TheSliderAndTheNumberFollowEachOtherAndReportTheNumbersValue()
    {
        var field = UiKit.Add<GaldaNixDrawer_RangeField>("range");
        var slider = UiKit.Add<Slider>("slider", field.gameObject);
        var number = UiKit.Add<GaldaNixDrawer_NumberField>("number", field.gameObject);
        UiKit.Set(field, "slider", slider);
        UiKit.Set(field, "number", number);
        EngineLoop.RunFrame();
        var heard = new List<float>();
        field.onValueChanged.AddListener(heard.Add);

        field.SetValue(0.5f, 0, 2);
        slider.value = 1.5f;
        Assert.Equal(1.5f, field.Value);
        number.Value = 0.25f;
        Assert.Equal(0.25f, slider.value);
        // a number past the slider's range is pulled back to the slider's end
        number.Value = 3;
        Assert.Equal(2f, slider.value);
        Assert.Equal(2f, field.Value);
        Assert.Equal(2f, heard[heard.Count - 1]);
        // a value past the old range, given with its new range, is kept
        field.SetValue(6, 0, 8);
        Assert.Equal(6f, field.Value);
        Assert.Equal(6f, slider.value);
        Object.Destroy(field.gameObject);
    }
}
