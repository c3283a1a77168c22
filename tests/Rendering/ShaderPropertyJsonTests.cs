/*
 * Round-trips a list of ShaderProperty through LitJson's ToJson and ToObject. It checks that a
 * colour, a float and a texture record each come back as a Value that casts straight to Color,
 * float and TexInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShaderPropertyJsonTests
{
    [Fact]
    public void ShaderPropertiesWrittenByLitJsonReadBackTheirColourFloatAndTexture()
    {
        // Offset is set here but not checked after the round trip; only TexID, Tilling and Speed
        // are asserted.
        var tex = new ShaderProperty.TexInfo { TexID = "t01", Offset = new Vector2(0.5f, 0), Tilling = new Vector2(2, 2), Speed = new Vector2(0, 1) };
        var list = new List<ShaderProperty>
        {
            new ShaderProperty("_Color", new Color(1, 0.5f, 0, 1)),
            new ShaderProperty("_Glow", 0.25f),
            new ShaderProperty { FieldName = "_MainTex", Type = ShaderPropertyType.Texture, Value = tex },
        };
        var back = LitJson.JsonMapper.ToObject<List<ShaderProperty>>(LitJson.JsonMapper.ToJson(list));

        // The casts are part of the check: unboxing a Value of another type would throw
        // InvalidCastException.
        Assert.Equal(new Color(1, 0.5f, 0, 1), (Color)back[0].Value);
        Assert.Equal(0.25f, (float)back[1].Value);
        var texBack = (ShaderProperty.TexInfo)back[2].Value;
        Assert.Equal("t01", texBack.TexID);
        Assert.Equal(new Vector2(2, 2), texBack.Tilling);
        Assert.Equal(new Vector2(0, 1), texBack.Speed);
    }
}
