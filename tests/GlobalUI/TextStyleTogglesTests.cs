/*
 * Checks the font detail panel's toggles. The style toggles are combined into TMP FontStyles flags
 * and reported once per frame. An align toggle reports its alignment as soon as it is switched.
 * SetAlign and SetStyle show a text's values by lighting the matching toggles, and SetAlign still
 * keeps and reports an alignment that has no toggle.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TextStyleTogglesTests
{
    /// <summary>
    /// The panel's host stays inactive while each toggle is made and set into the panel field of
    /// the same name. The panel is only activated and run for a frame once all its toggles are set.
    /// </summary>
    static Dictionary<string, Toggle> Panel(out GaldaNixDrawer_fontGeoDetail panel)
    {
        var go = new GameObject("font geo", typeof(RectTransform));
        go.SetActive(false);
        panel = go.AddComponent<GaldaNixDrawer_fontGeoDetail>();
        var toggles = new Dictionary<string, Toggle>();
        foreach (var name in new[] { "bold", "italy", "underline", "align_left", "align_center", "align_right", "align_flush", "charSpacing", "lineSpacing" })
        {
            toggles[name] = UiKit.Add<Toggle>(name, go);
            UiKit.Set(panel, name, toggles[name]);
        }
        go.SetActive(true);
        EngineLoop.RunFrame();
        return toggles;
    }

    [Fact]
    public void TheStyleTogglesAddUpToTmpStyleFlagsOnceAFrameAndTheAlignTogglesPickATopAlignment()
    {
        var toggles = Panel(out var panel);
        try
        {
            var styles = new List<FontStyles>();
            var aligns = new List<int>();
            panel.OnFontStyleChanged.AddListener(styles.Add);
            panel.OnTextAlignChanged.AddListener(aligns.Add);

            toggles["bold"].isOn = true;
            toggles["underline"].isOn = true;
            Assert.Empty(styles);
            EngineLoop.RunFrame();
            // Bold (1) and Underline (4) combine to 5, and nothing is reported until the frame
            // runs.
            Assert.Equal(new[] { 5 }, styles.ConvertAll(s => (int)s));
            EngineLoop.RunFrame();
            // A frame with no new toggle change reports nothing more.
            Assert.Single(styles);

            toggles["align_right"].isOn = true;
            // Alignment is reported in the same call, not at the next frame.
            Assert.Equal(new[] { (int)TextAlignmentOptions.TopRight }, aligns);
            // a shown text's alignment lights its toggle; one with no toggle is still taken
            UiKit.Call(panel, "SetAlign", TextAlignmentOptions.Top);
            Assert.True(toggles["align_center"].isOn);
            UiKit.Call(panel, "SetAlign", TextAlignmentOptions.BottomLeft);
            Assert.Equal((int)TextAlignmentOptions.BottomLeft, panel.Align);
            // Along with align_right, each of the two SetAlign calls also raises
            // OnTextAlignChanged, giving three.
            Assert.Equal(3, aligns.Count);
        }
        finally { Object.DestroyImmediate(panel.gameObject); }
    }

    [Fact]
    public void AShownStyleLightsItsTogglesSoAnotherToggleAddsToIt()
    {
        var toggles = Panel(out var panel);
        try
        {
            // SetStyle lights the bold toggle, and after a frame the panel's Style is Bold.
            UiKit.Call(panel, "SetStyle", FontStyles.Bold);
            EngineLoop.RunFrame();
            Assert.True(toggles["bold"].isOn);
            Assert.Equal(FontStyles.Bold, panel.Style);

            toggles["italy"].isOn = true;
            EngineLoop.RunFrame();
            // The shown Bold is kept, so italic adds to it: Bold | Italic.
            Assert.Equal(FontStyles.Bold | FontStyles.Italic, panel.Style);
        }
        finally { Object.DestroyImmediate(panel.gameObject); }
    }
}
