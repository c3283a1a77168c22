/*
 * Tests that SetText restores a saved text clip into a TextMeshPro component: its words, truncated
 * font size, style, alignment, named font, position, size and outline taken from a serialized
 * material style. The project's default font in Data/Data is swapped for a runtime font asset and
 * restored in finally.
 */
using TMPro;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TextRestoreTests
{
    [Fact]
    public void ASavedTextClipComesBackWithItsWordsSizeStyleAlignmentPlaceAndOutline()
    {
        EditorMainKit.PutEditorData();
        var data = UnityEngine.Resources.Load("Data/Data");
        var before = UiKit.Get(data, "DefaultFont");
        // A font asset made at runtime from a new Font stands as the default that the requested
        // font can fall back on.
        UiKit.Set(data, "DefaultFont", TMP_FontAsset.CreateFontAsset(new Font("default")));
        var go = new GameObject("text", typeof(RectTransform));
        // The object is inactive, so only SetText changes the component.
        go.SetActive(false);
        var text = go.AddComponent<VisionTextBehaviourTMPro>();
        var tmp = UiKit.Add<TextMeshProUGUI>("tmp", go);
        UiKit.Set(text, "txtComponent", tmp);
        try
        {
            // The material has the outline keyword on and an outline width of 0.3, and its
            // settings are serialized into the clip's Style as JSON.
            var mat = new Material(Shader.Find("TextMeshPro/Distance Field")) { shaderKeywords = new[] { "OUTLINE_ON" } };
            mat.SetFloat("_OutlineWidth", 0.3f);
            var clip = new TextClip();
            clip.data.Position = new Vector2(120, -40);
            clip.data.Size = new Vector2(300, 80);
            clip.ExtraData.Text = "片头字幕";
            clip.ExtraData.FontSize = 48.7f;
            clip.ExtraData.FontStyle = (int)FontStyles.Bold;
            clip.ExtraData.Alignment = (int)TextAlignmentOptions.Center;
            clip.ExtraData.FontName = "黑体";
            clip.ExtraData.Style = VisionHelper.ToJson(new VisionTextStyleData(mat));

            // SetText is non-public, so it is called by reflection with the whole clip.
            UiKit.Call(text, "SetText", clip);
            Assert.Equal("片头字幕", tmp.text);
            // A size of 48.7 comes back as 48, so the fractional part is dropped.
            Assert.Equal(48f, tmp.fontSize);
            Assert.Equal(FontStyles.Bold, tmp.fontStyle);
            Assert.Equal(TextAlignmentOptions.Center, tmp.alignment);
            Assert.Equal("黑体", tmp.font.name);
            // The clip's data position and size set the RectTransform's anchoredPosition and
            // sizeDelta directly.
            Assert.Equal(new Vector2(120, -40), text.Rect.anchoredPosition);
            Assert.Equal(new Vector2(300, 80), text.Rect.sizeDelta);
            // The outline width and keyword are read back from tmp.fontMaterial, so the style
            // reaches the material the component renders with.
            Assert.Equal(0.3f, tmp.fontMaterial.GetFloat("_OutlineWidth"), 4);
            Assert.Contains("OUTLINE_ON", tmp.fontMaterial.shaderKeywords);
        }
        finally
        {
            UiKit.Set(data, "DefaultFont", before);
            Object.DestroyImmediate(go);
        }
    }
}
