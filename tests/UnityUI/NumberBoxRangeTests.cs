/*
 * Checks that NumberBox.SetRange, called by reflection with 10 then 2, sets the slider to 2 to 10.
 * Values are clamped to that range, so 20 becomes 10 and -5 becomes 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class NumberBoxRangeTests
{
    [Fact]
    public void ARangeGivenHighFirstIsTurnedRoundForTheSliderAndTheValue()
    {
        var box = UiKit.Add<NumberBox>("box");
        try
        {
            var slider = UiKit.Add<Slider>("slider", box.gameObject);
            UiKit.Set(box, "InputField", UiKit.Add<InputField>("input", box.gameObject));
            UiKit.Set(box, "Slider", slider);
            // One frame lets the box start with its input field and slider before the range is
            // set.
            EngineLoop.RunFrame();
            UiKit.Call(box, "SetRange", 10f, 2f);
            Assert.Equal((2f, 10f), (slider.minValue, slider.maxValue));
            box.SetValue(20);
            Assert.Equal(10f, box.Value);
            box.SetValue(-5);
            Assert.Equal(2f, box.Value);
        }
        finally { Object.DestroyImmediate(box.gameObject); }
    }
}
