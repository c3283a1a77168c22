/*
 * Tests ColorPickerHDRSlider keeping a 0..255 slider and a number field in step. Typed text is
 * clamped to the slider's range, slider moves rewrite the text, Set updates both without raising
 * onValueChanged, and SetFloat takes a 0..1 fraction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColorPickerHDRSliderTests
{
    [Fact]
    public void SliderAndFieldFollowEachOtherClampedToAByteAndSetStaysQuiet()
    {
        var slider = UiKit.Add<Slider>("channel");
        slider.maxValue = 255;
        var field = UiKit.Add<InputField>("number", slider.gameObject);
        var picker = slider.gameObject.AddComponent<ColorPickerHDRSlider>();
        var raised = new List<int>();
        picker.onValueChanged.AddListener(raised.Add);
        EngineLoop.RunFrame();

        field.text = "300";
        Assert.Equal(255f, slider.value);
        slider.value = 100;
        Assert.Equal("100", field.text);
        picker.Set(20);
        Assert.Equal(20f, slider.value);
        Assert.Equal("20", field.text);
        picker.SetFloat(0.5f);

        // 0.5 of 255 is 127.5, which is stored as 127.
        Assert.Equal(new[] { 255, 100, 127 }, raised);
        Assert.Equal(127, picker.Value);
        Object.DestroyImmediate(slider.gameObject);
    }
}
