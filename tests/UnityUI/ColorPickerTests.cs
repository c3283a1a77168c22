/*
 * Tests the hex entry of ColorPicker. Picker builds the body, the saturation-value square with its
 * drag handle, the hue and alpha sliders, the hex field, the swatch and the buttons. It injects
 * them by member name and runs one frame, after which the picker is inactive. The hex field shows
 * #RRGGBB followed by the alpha as a percentage. Ending an edit widens a three-digit code by
 * doubling each digit and keeps the current alpha.
 */
using Evravel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ColorPickerTests
{
    static ColorPicker Picker(out InputField hex, out Slider alpha, out Image swatch)
    {
        var picker = UiKit.Add<ColorPicker>("picker");
        var body = UiKit.Add<UserDetectable>("body", picker.gameObject);
        var square = UiKit.Add<Image>("sv", body.gameObject);
        var handle = UiKit.Add<Image>("handle", square.gameObject).gameObject.AddComponent<ColorPickerDragHandle>();
        handle.XMax = handle.YMax = 200;
        UiKit.Set(picker, "svImage", square);
        UiKit.Set(picker, "hue", UiKit.Add<Slider>("hue", body.gameObject));
        UiKit.Set(picker, "alpha", alpha = UiKit.Add<Slider>("alpha", body.gameObject));
        UiKit.Set(picker, "HexInputField", hex = UiKit.Add<InputField>("hex", body.gameObject));
        UiKit.Set(picker, "Handle", handle);
        UiKit.Set(picker, "ColorDisplay", swatch = UiKit.Add<Image>("swatch", body.gameObject));
        UiKit.Set(picker, "TakeAnSnap", UiKit.Add<Button>("snap", body.gameObject));
        UiKit.Set(picker, "CloseButton", UiKit.Add<Button>("close", body.gameObject));
        UiKit.Set(picker, "PickerBody", body);
        picker.Xmax = picker.Ymax = 200;
        EngineLoop.RunFrame();
        return picker;
    }

    [Fact]
    public void AShortHexCodeIsWidenedAndShownWithTheAlphaAndTheColourComesBack()
    {
        var picker = Picker(out var hex, out var alpha, out var swatch);
        Assert.False(picker.gameObject.activeSelf);
        picker.SetOn(new Color(1, 0, 0, 0.5f));
        Assert.Equal("#FF0000     50%", hex.text);

        // typing keeps only hex digits after a '#'; ending the edit applies it
        hex.text = "abc zz";
        Assert.Equal("#ABC", hex.text);
        hex.onEndEdit.Invoke(hex.text);
        var c = picker.GetColor(true);
        // ABC widens to AABBCC, giving channels 170/255, 187/255 and 204/255, about 0.667, 0.733
        // and 0.8.
        Assert.Equal(0xAA / 255f, c.r, 2);
        Assert.Equal(0xBB / 255f, c.g, 2);
        Assert.Equal(0xCC / 255f, c.b, 2);
        Assert.Equal(0.5f, c.a, 2);
        Assert.Equal("#AABBCC     50%", hex.text);
        // The swatch is drawn opaque even though the colour's alpha is 0.5.
        Assert.Equal(1f, swatch.color.a);
        Object.Destroy(picker.gameObject);
    }
}
