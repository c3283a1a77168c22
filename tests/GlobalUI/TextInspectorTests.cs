/*
 * Checks that the text inspector fills its size, colour and font detail controls from a
 * TextMeshPro text. An edit made right after filling is not applied. Once frames have run, edits
 * to size, colour, style and alignment reach the text at once. The font detail panel is built on a
 * host that is left inactive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TextInspectorTests
{
    [Fact]
    public void TheTextPanelFillsFromTheTextIgnoresItsOwnFillEventsAndThenAppliesEdits()
    {
        var drawer = UiKit.Add<GaldaNixDrawer_TextInfo>("text info");
        var size = UiKit.Add<GaldaNixDrawer_NumberField>("size", drawer.gameObject);
        var color = UiKit.Add<GaldaNixDrawer_ColorProvider>("colour", drawer.gameObject);
        var geoHost = new GameObject("geo", typeof(RectTransform));
        geoHost.SetActive(false);
        var geo = geoHost.AddComponent<GaldaNixDrawer_fontGeoDetail>();
        UiKit.Set(drawer, "openFontSelection", UiKit.Add<Button>("font", drawer.gameObject));
        UiKit.Set(drawer, "fontNameFieldText", UiKit.Add<Text>("font name", drawer.gameObject));
        UiKit.Set(drawer, "fontSize", size);
        UiKit.Set(drawer, "FontColor", color);
        UiKit.Set(drawer, "FontGeo", geo);
        var text = UiKit.Add<TextMeshProUGUI>("caption");
        text.fontSize = 20;
        text.color = Color.white;
        text.alignment = TextAlignmentOptions.Center;
        try
        {
            // A frame runs before SetProperty so the drawer has started when it is filled.
            EngineLoop.RunFrame(0.02f);
            drawer.SetProperty(new GaldaNix_TextInfo(text));
            // The alignment is passed as the int of the TMP enum value.
            Assert.Equal((20f, (int)TextAlignmentOptions.Center), (size.Value, geo.Align));
            size.Value = 30;
            // An edit made straight after filling leaves the text at 20.
            Assert.Equal(20f, text.fontSize);
            // Three frames of 0.1 s pass before the next edits are made.
            for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.1f);

            size.Value = 36;
            color.SetColor(Color.red);
            geo.Style = FontStyles.Bold;
            geo.Align = (int)TextAlignmentOptions.TopRight;
            // All four edits land on the text without running another frame.
            Assert.Equal((36f, Color.red, FontStyles.Bold, TextAlignmentOptions.TopRight), (text.fontSize, text.color, text.fontStyle, text.alignment));
        }
        finally { foreach (var go in new[] { drawer.gameObject, geoHost, text.gameObject }) Object.DestroyImmediate(go); }
    }
}
