/*
 * Round-trips a subtitle setting through the project's JSON helper and checks that a TextMeshPro
 * material's style survives: the shader name, the position and only the fields of the modules the
 * material has turned on. Only the outline keyword is enabled, so the underlay offset set on the
 * material is expected to be dropped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleStyleTests
{
    [Fact]
    public void TheSubtitleSettingSavesTheTextStyleOfTheEnabledModulesAndReadsItBack()
    {
        using (new TempWorkCache())
        {
            var mat = new Material(Shader.Find("TextMeshPro/Mobile/Distance Field"));
            mat.shaderKeywords = new[] { "OUTLINE_ON" };
            mat.SetColor("_FaceColor", Color.red);
            mat.SetFloat("_OutlineWidth", 0.3f);
            mat.SetFloat("_UnderlayOffsetX", 1f);
            var setting = new VisionFileSrtSetting { PositionY = 40, TMProStyle = new VisionTextStyleData(mat) };

            // ToJson followed by ToObject gives a fresh object, so the assertions below check what
            // was serialised, not the original instance.
            var back = VisionHelper.ToObject<VisionFileSrtSetting>(VisionHelper.ToJson(setting));

            var style = back.TMProStyle;
            Assert.Equal("TextMeshPro/Mobile/Distance Field", style.Shader);
            // the mobile shader keeps face and outline here; underlay is off, glow it never keeps
            Assert.Equal(new[] { "_FaceColor", "_FaceDilate", "_OutlineSoftness", "_OutlineColor", "_OutlineWidth" },
                style.Fields.Select(f => f.FieldName));
            // Field order matters: index 0 is the face colour and index 4 the outline width,
            // matching the expected name list above.
            Assert.Equal(Color.red, (Color)style.Fields[0].Value);
            Assert.Equal(0.3f, (float)style.Fields[4].Value, 4);
            Assert.Equal(40, back.PositionY);
        }
    }
}
