/*
 * Builds a ResourceContentFontPreset from a TextMeshPro distance-field material. Its Info tags are
 * the shader keywords joined with commas. CreateFrom applies the captured shader, keywords and
 * float and color settings to a new font asset made from a Font. The material's main texture
 * points at that asset's own first atlas texture.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class FontStylePresetTests
{
    [Fact]
    public void AStylePresetDressesAFontInItsShaderAndSettingsOverTheFontsOwnAtlas()
    {
        EditorMainKit.PutEditorData();
        var style = new Material(Shader.Find("TextMeshPro/Distance Field")) { shaderKeywords = new[] { "OUTLINE_ON", "UNDERLAY_ON" } };
        style.SetFloat("_OutlineWidth", 0.25f);
        style.SetColor("_FaceColor", Color.red);
        var preset = new ResourceContentFontPreset(style);
        Assert.Equal("OUTLINE_ON,UNDERLAY_ON", UiKit.Get(UiKit.Get(preset, "Info"), "tags"));
        // the preset keeps its own copy: later changes to the source do not reach it
        style.SetFloat("_OutlineWidth", 0.5f);

        // The new asset is named after the Font passed in.
        var asset = preset.CreateFrom(new Font("Hei"));
        Assert.Equal("Hei", asset.name);
        Assert.Same(style.shader, asset.material.shader);
        Assert.Equal(new[] { "OUTLINE_ON", "UNDERLAY_ON" }, asset.material.shaderKeywords);
        // 0.25, not the 0.5 set on the source material after the preset was made.
        Assert.Equal(0.25f, asset.material.GetFloat("_OutlineWidth"));
        Assert.Equal(Color.red, asset.material.GetColor("_FaceColor"));
        // The main texture is the new asset's atlas, not anything carried over from the style
        // material.
        Assert.Same(asset.atlasTextures[0], asset.material.mainTexture);
        Assert.Same(asset.atlasTextures[0], asset.atlas);
    }
}
