/*
 * Checks ColorPickerHDRIntensity, with its fields wired by reflection while the object is
 * inactive. The value is shown with two decimals and typed values are clamped to -10 to 10. Each
 * change reaches onIntensityChanged, and SetHDR tints the outer step buttons with previews.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class HdrIntensityTests
{
    [Fact]
    public void TheIntensityStepsByButtonsClampsTypedValuesAndPreviewsTwoStopsEachWay()
    {
        var root = new GameObject("hdr", typeof(RectTransform));
        root.SetActive(false);
        var hdr = root.AddComponent<ColorPickerHDRIntensity>();
        var slider = UiKit.Add<Slider>("slider", root);
        var field = UiKit.Add<InputField>("value", root);
        UiKit.Set(hdr, "slider", slider);
        UiKit.Set(hdr, "valueField", field);
        UiKit.Set(hdr, "hdrBase", UiKit.Add<Image>("base", root));
        var buttons = new Button[4];
        var names = new[] { "reduce2", "reduce1", "add1", "add2" };
        // The button order follows the names, so index 0 is reduce2 and index 3 is add2.
        for (int i = 0; i < 4; i++)
        {
            buttons[i] = UiKit.Add<Image>(names[i], root).gameObject.AddComponent<Button>();
            UiKit.Set(hdr, names[i], buttons[i]);
        }
        float heard = float.NaN;
        hdr.onIntensityChanged.AddListener(v => heard = v);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            Assert.Equal("0.00", field.text);

            buttons[3].onClick.Invoke();
            // add2 then reduce1, starting from 0, gives 0 + 2 - 1 = 1.
            buttons[1].onClick.Invoke();
            Assert.Equal(1f, hdr.GetValue());
            Assert.Equal("1.00", field.text);
            Assert.Equal(1f, heard);

            // 输入超出 -10..10 时夹住
            field.text = "12";
            Assert.Equal(10f, hdr.GetValue());
            Assert.Equal("10.00", field.text);
            Assert.Equal(10f, heard);

            hdr.SetHDR(new Color(0.25f, 0.5f, 0.125f, 0.3f));
            // The outer buttons preview the given colour two stops down and two stops up, with
            // alpha forced to 1 and converted to gamma. Red 0.25 becomes 0.0625 and 1.
            Assert.Equal(new Color(0.0625f, 0.125f, 0.03125f, 1f).gamma, buttons[0].GetComponent<Image>().color);
            Assert.Equal(new Color(1f, 2f, 0.5f, 1f).gamma, buttons[3].GetComponent<Image>().color);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
