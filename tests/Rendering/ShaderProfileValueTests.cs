/*
 * Checks that ShaderProfilePropertyValue gives back a colour, vector, range or float just as it
 * was built, and how it reads when it holds too few stored args.
 */
using UnityEngine;
using Xunit;

public class ShaderProfileValueTests
{
    [Fact]
    public void StoredValuesReadBackAsTheirShaderTypes()
    {
        var c = new Color(0.25f, 0.5f, 0.75f, 1f);
        Assert.Equal(c, new ShaderProfilePropertyValue(c).ToColor());
        Assert.Equal(new Vector4(1, 2, 3, 4), new ShaderProfilePropertyValue(new Vector4(1, 2, 3, 4)).ToVector());
        Assert.Equal(new Vector2(0, 10), new ShaderProfilePropertyValue(new Vector2(0, 10)).ToRange());
        Assert.Equal(0.5f, new ShaderProfilePropertyValue(0.5f).ToFloat());
    }

    [Fact]
    public void AnEmptyValueReadsAsZeroFloatButNotAsAColor()
    {
        // With args replaced by an empty array, ToFloat still gives 0. ToColor on a value built
        // from one float throws IndexOutOfRangeException, so a colour read needs more entries than
        // a float value holds.
        var empty = new ShaderProfilePropertyValue(0f) { args = new string[0] };
        Assert.Equal(0f, empty.ToFloat());
        Assert.Throws<System.IndexOutOfRangeException>(() => new ShaderProfilePropertyValue(1f).ToColor());
    }
}
