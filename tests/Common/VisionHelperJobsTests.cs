/*
 * Checks three groups of VisionHelper extensions. A text material style is saved to text, read
 * back and loaded onto a material with a different shader. Audio codec names are mapped to an
 * AudioType and a file extension. A set of string and number helpers is tested the way the editor
 * shows their results.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VisionHelperJobsTests
{
    [Fact]
    public void ASavedTextStyleRestoresKeywordsAndValuesOntoAnotherMaterial()
    {
        var source = new Material(Shader.Find("TextMeshPro/Distance Field"));
        source.shaderKeywords = new[] { "UNDERLAY_ON" };
        source.SetColor("_OutlineColor", Color.blue);
        source.SetFloat("_UnderlayOffsetX", 0.75f);
        // The style goes through ToString and ToObject, so only what the saved text carries can be
        // restored.
        var style = VisionHelper.ToObject<VisionTextStyleData>(new VisionTextStyleData(source).ToString());

        var target = new Material(Shader.Find("TextMeshPro/Mobile/Distance Field"));
        target.shaderKeywords = new[] { "GLOW_ON" };
        target.LoadMaterialPreset(style);

        // The target is switched to the source's shader.
        Assert.Equal("TextMeshPro/Distance Field", target.shader.name);
        // The target's "GLOW_ON" is gone, so the saved keywords replace the existing ones rather
        // than being added to them.
        Assert.Equal(new[] { "UNDERLAY_ON" }, target.shaderKeywords);
        Assert.Equal(Color.blue, target.GetColor("_OutlineColor"));
        Assert.Equal(0.75f, target.GetFloat("_UnderlayOffsetX"), 4);
    }

    [Fact]
    public void AudioCodecNamesMapToTheirAudioTypeAndFileExtension()
    {
        Assert.Equal(AudioType.MPEG, "MPEG".GetAudioTypeFromCodecString());
        Assert.Equal(AudioType.MPEG, "MPEG Audio".GetAudioTypeFromCodecString());
        Assert.Equal(AudioType.WAV, "PCM".GetAudioTypeFromCodecString());
        Assert.Equal(AudioType.AUDIOQUEUE, "AAC".GetAudioTypeFromCodecString());
        // Unlisted codecs and the empty string both give UNKNOWN.
        Assert.Equal(AudioType.UNKNOWN, "opus".GetAudioTypeFromCodecString());
        Assert.Equal(AudioType.UNKNOWN, "".GetAudioTypeFromCodecString());
        Assert.Equal("mp3", AudioType.MPEG.GetExtension());
        // An unknown type falls back to the extension "audio".
        Assert.Equal("audio", AudioType.UNKNOWN.GetExtension());
    }

    [Fact]
    public void TextHelpersShortenCutAndParseAsTheEditorShowsThem()
    {
        // Cut to 6 characters in all: 3 of the text plus "..."; "abc" already fits and is returned
        // unchanged.
        Assert.Equal("abc...", "abcdefgh".Ellipsis(6));
        Assert.Equal("abc", "abc".Ellipsis(6));
        // The expected colour takes red, green and blue from the low three bytes in that order,
        // and alpha 1.
        Assert.Equal(new Color(0x33 / 255f, 0x66 / 255f, 0x0C / 255f), 0x7F33660C.ToColor());
        // The result is the text after the first "]" up to the next "["; with neither mark
        // present, it is empty.
        Assert.Equal("mid", "[a]mid[b]".Between("]", "["));
        Assert.Equal("", "no marks".Between("<", ">"));
        // Only the last extension is removed, so "clip.v2" keeps its inner dot.
        Assert.Equal("clip.v2", "clip.v2.png".RemoveExtension());
        Assert.Equal(new Vector3(1, -2.5f, 3), "(1, -2.5, 3)".ParseToVector3());
        // The bare text "1,2", without the parentheses used by the Vector3 form above, does not
        // parse.
        Assert.False("1,2".TryParseToVector2(out _));
    }
}
