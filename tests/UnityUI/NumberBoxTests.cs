/*
 * Checks NumberBox input and formatting. Typed text has its unit stripped before parsing, the
 * value is clamped to Range, and it is shown again with the unit of its Type. The buttons move the
 * value by one step, the slider drives the value, and text with no number gives 0. Percentages are
 * shown truncated to whole percents and read back as fractions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class NumberBoxTests
{
    [Fact]
    public void ATypedValueIsCleanedClampedShownWithItsUnitAndStepsWithTheButtons()
    {
        var box = UiKit.Add<NumberBox>("box");
        var input = UiKit.Add<InputField>("input", box.gameObject);
        var slider = UiKit.Add<Slider>("slider", box.gameObject);
        var add = UiKit.Add<Button>("add", box.gameObject);
        var reduce = UiKit.Add<Button>("reduce", box.gameObject);
        UiKit.Set(box, "InputField", input);
        UiKit.Set(box, "Slider", slider);
        UiKit.Set(box, "Button_add", add);
        UiKit.Set(box, "Button_reduce", reduce);
        UiKit.Set(box, "Range", new RangeF { Min = 0, Max = 10 });
        UiKit.Set(box, "step", 1f);
        UiKit.Set(box, "Type", NumberBoxType.Pixel_Int);
        float heard = -1;
        box.OnValueChanged.AddListener(v => heard = v);
        EngineLoop.RunFrame();

        // 12.5 is parsed from the text and clamped to 10. The value, the listener, the slider and
        // the text all update, with the text showing whole pixels.
        input.onEndEdit.Invoke("12.5 pix");
        Assert.Equal(10f, box.Value);
        Assert.Equal(10f, heard);
        Assert.Equal(10f, slider.value);
        Assert.Equal("10 pix", input.text);

        // The value is already at the maximum, so add leaves it at 10.
        add.onClick.Invoke();
        Assert.Equal(10f, box.Value);
        reduce.onClick.Invoke();
        Assert.Equal(9f, box.Value);
        // Moving the slider sets the box value and rewrites the text.
        slider.value = 3;
        Assert.Equal(3f, box.Value);
        Assert.Equal("3 pix", input.text);

        // text that is no number gives 0
        input.onEndEdit.Invoke("-.-");
        Assert.Equal(0f, box.Value);
        Object.Destroy(box.gameObject);
    }

    [Fact]
    public void WithoutARangeAndWithAUnitStringAPercentageIsShownTruncated()
    {
        var box = UiKit.Add<NumberBox>("box");
        var input = UiKit.Add<InputField>("input", box.gameObject);
        UiKit.Set(box, "InputField", input);
        UiKit.Set(box, "Type", NumberBoxType.Percentage);
        UiKit.Set(box, "CustomUnitString", true);
        UiKit.Set(box, "UnitString", " opacity");
        EngineLoop.RunFrame();
        // No Range is set, so 2.567 is kept unclamped.
        box.SetValue(2.567f);
        Assert.Equal(2.567f, box.Value, 3);
        // 2.567 is 256.7 percent, truncated to 256 and followed by the custom unit string.
        Assert.Equal("256% opacity", input.text);
        Object.Destroy(box.gameObject);
    }

    [Fact]
    public void ASubmittedPercentageIsReadBackAsTheFractionItShows()
    {
        var box = UiKit.Add<NumberBox>("box");
        var input = UiKit.Add<InputField>("input", box.gameObject);
        UiKit.Set(box, "InputField", input);
        UiKit.Set(box, "Type", NumberBoxType.Percentage);
        UiKit.Set(box, "Range", new RangeF { Min = 0, Max = 1 });
        EngineLoop.RunFrame();
        box.SetValue(0.25f);
        Assert.Equal("25%", input.text);
        // Submitting the shown text reads 25 percent back as 0.25, and the text stays the same.
        input.onEndEdit.Invoke(input.text);
        Assert.Equal(0.25f, box.Value, 3);
        Assert.Equal("25%", input.text);
        Object.Destroy(box.gameObject);
    }
}
