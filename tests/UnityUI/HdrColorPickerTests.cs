/*
 * Builds a ColorPickerHDR from plain UI parts and checks the round trip with an HDRColorBlock
 * swatch. Clicking the swatch opens the picker on the swatch's HDR colour. Typed RGB values and
 * hue edits go straight back to the swatch's base colour and keep its intensity. The close button
 * hides the picker. The picker's serialized fields are filled by reflection through UiKit.Set
 * while its object is inactive.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class HdrColorPickerTests
{
    /// <summary>
    /// Builds one colour channel. The object stays inactive until the Slider, its 0 to 255 range
    /// and the value field exist, so the channel's Awake, which Unity holds back until activation,
    /// finds them.
    /// </summary>
    static ColorPickerHDRSlider Channel(string name, GameObject parent)
    {
        var go = UiKit.Add<Image>(name, parent).gameObject;
        go.SetActive(false);
        var slider = go.AddComponent<Slider>();
        slider.maxValue = 255;
        UiKit.Add<InputField>("value", go);
        var channel = go.AddComponent<ColorPickerHDRSlider>();
        go.SetActive(true);
        return channel;
    }

    /// <summary>
    /// Builds the intensity control with a -10 to 10 slider, a value field, a base image and four
    /// step buttons. All of them are wired before activation, for the same reason as the channels.
    /// </summary>
    static ColorPickerHDRIntensity Intensity(GameObject parent)
    {
        var go = new GameObject("intensity", typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.SetActive(false);
        var hdr = go.AddComponent<ColorPickerHDRIntensity>();
        var slider = UiKit.Add<Slider>("slider", go);
        slider.minValue = -10; slider.maxValue = 10;
        UiKit.Set(hdr, "slider", slider);
        UiKit.Set(hdr, "valueField", UiKit.Add<InputField>("value", go));
        UiKit.Set(hdr, "hdrBase", UiKit.Add<Image>("base", go));
        foreach (var n in new[] { "reduce2", "reduce1", "add1", "add2" })
            UiKit.Set(hdr, n, UiKit.Add<Image>(n, go).gameObject.AddComponent<Button>());
        go.SetActive(true);
        return hdr;
    }

    [Fact]
    public void ThePickerOpensOnASwatchAndWritesRgbOrHueEditsStraightBackIntoIt()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        var root = new GameObject("picker", typeof(RectTransform));
        root.transform.SetParent(canvas.transform, false);
        UiKit.Add<Image>("shade", root);
        var body = UiKit.Add<Image>("body", root);
        body.rectTransform.sizeDelta = new Vector2(300, 400);
        var r = Channel("R", body.gameObject);
        var g = Channel("G", body.gameObject);
        var b = Channel("B", body.gameObject);
        var sv = UiKit.Add<Image>("sv", body.gameObject).gameObject.AddComponent<ColorPickerDragHandle>();
        sv.XMax = sv.YMax = 100;
        var hue = UiKit.Add<Image>("hue", body.gameObject).gameObject.AddComponent<ColorPickerHDRHueProvider>();
        UiKit.Add<Image>("handle", hue.gameObject);
        var close = UiKit.Add<Button>("close", body.gameObject);
        var intensity = Intensity(body.gameObject);
        // 场景里的控件先就绪, 取色器自己的 Start 再把自己藏起来
        EngineLoop.RunFrame(0.02f);
        // The picker is added to an inactive root so its fields can be wired before it wakes.
        root.SetActive(false);
        var picker = root.AddComponent<ColorPickerHDR>();
        UiKit.Set(picker, "closeButton1", close);
        UiKit.Set(picker, "svGraphic", UiKit.Add<Image>("svGraphic", body.gameObject));
        UiKit.Set(picker, "okImage", UiKit.Add<Image>("ok", body.gameObject));
        UiKit.Set(picker, "R", r);
        UiKit.Set(picker, "G", g);
        UiKit.Set(picker, "B", b);
        UiKit.Set(picker, "svHandle", sv);
        UiKit.Set(picker, "hue", hue);
        UiKit.Set(picker, "intensity", intensity);
        var swatch = UiKit.Add<HDRColorBlock>("emission", canvas);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            // After activation and one frame, the picker has hidden itself.
            Assert.False(root.activeSelf);

            swatch.HDRBase = new Color(0, 0, 1);
            swatch.Intensity = 1;
            swatch.OnPointerClick(UiKit.Pointer());
            Assert.True(root.activeSelf);
            // Base blue 1 at intensity 1 gives 1 × 2¹ = 2 in the blue channel.
            Assert.Equal(new Color(0, 0, 2, 1), picker.GetColor());

            // 输入 RGB: 色相与饱和/明度跟着变, 色块实时改
            r.transform.Find("value").GetComponent<InputField>().text = "255";
            b.transform.Find("value").GetComponent<InputField>().text = "0";
            // The channels map 0 to 255 onto 0 to 1, so R 255 and B 0 turn the base from blue to
            // pure red.
            Assert.Equal(new Color(1, 0, 0, 1), swatch.HDRBase);
            Assert.Equal(0f, hue.ComputeHUE(), 3);
            // Pure red has hue 0 and full saturation and value, so the handle sits at (1, 1).
            Assert.Equal(new Vector2(1, 1), sv.GetSV());

            // A hue of one third is green. The channels follow to R 0 and G 255, and the swatch's
            // intensity stays 1.
            hue.SetHUE(1f / 3);
            Assert.Equal(0, r.Value);
            Assert.Equal(255, g.Value);
            Assert.Equal(new Color(0, 1, 0, 1), swatch.HDRBase);
            Assert.Equal(1f, swatch.Intensity, 3);

            close.onClick.Invoke();
            Assert.False(root.activeSelf);
        }
        finally
        {
            // activeHDR is static, so it is cleared to keep this picker out of other tests.
            UiKit.Set(typeof(ColorPickerHDR), "activeHDR", null);
            Object.DestroyImmediate(canvas);
        }
    }
}
