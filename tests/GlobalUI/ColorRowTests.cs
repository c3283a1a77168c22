/*
 * Wires a colour row to its hex field, alpha field, swatch and white outline, and feeds it a red
 * property. It then types into the hex and alpha fields to check that the hex text is cleaned, the
 * swatch follows it, white shows the outline, and alpha writes back to the property.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ColorRowTests
{
    [Fact]
    public void TypedHexIsCleanedAndPaddedForTheSwatchTheAlphaFieldIsAPercentAndWhiteGetsAnOutline()
    {
        var go = new GameObject("colour row", typeof(RectTransform));
        // The object stays inactive while its fields are set, so the row only starts once
        // everything is wired.
        go.SetActive(false);
        try
        {
            var row = go.AddComponent<GaldaNixDrawer_Color>();
            var alpha = UiKit.Add<GaldaNixDrawer_NumberField>("alpha", go);
            var swatch = UiKit.Add<Button>("pick", go);
            swatch.targetGraphic = swatch.gameObject.AddComponent<Image>();
            var outline = UiKit.Add<Image>("outline", go);
            var hex = UiKit.Add<InputField>("hex", go);
            UiKit.Set(row, "alpha", alpha);
            UiKit.Set(row, "pickColor", swatch);
            UiKit.Set(row, "pickerOutlineObj", outline);
            UiKit.Set(row, "hexString", hex);
            UiKit.Set(row, "FieldText", UiKit.Add<Text>("label", go));
            var colour = new GaldaNix_Color { FieldName = "颜色", Value = new Color(1, 0, 0, 1) };
            row.SetProperty(colour);
            go.SetActive(true);
            EngineLoop.RunFrame();

            Assert.Equal("#FF0000", hex.text);
            // Alpha is shown as a percentage, so an alpha of 1 shows as 100.
            Assert.Equal(100f, alpha.Value);
            Assert.False(outline.gameObject.activeSelf);

            hex.text = "1a2-b";
            // The '-' is dropped, the letters are uppercased and a '#' is put in front.
            Assert.Equal("#1A2B", hex.text);
            // The four digits give red 0x1A and green 0x2B, and blue stays 0.
            Assert.Equal(new Color(0x1A / 255f, 0x2B / 255f, 0), swatch.targetGraphic.color);
            hex.text = "#fff";
            Assert.Equal(Color.white, swatch.targetGraphic.color);
            Assert.True(outline.gameObject.activeSelf);

            alpha.Value = 50;
            // Entering 50 in the alpha field writes 0.5 into the property's colour.
            Assert.Equal(0.5f, colour.Value.a, 4);
        }
        finally { Object.DestroyImmediate(go); }
    }
}
