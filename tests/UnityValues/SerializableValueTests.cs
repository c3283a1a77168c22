/*
 * Checks SerializableValue's implicit conversions to and from Color: a colour survives the round
 * trip through the stored text, and text that does not parse reads as white while staying as it
 * was.
 */
using UnityEngine;
using Xunit;

public class SerializableValueTests
{
    [Fact]
    public void AColourSurvivesTheTripThroughItsText()
    {
        SerializableValue value = new Color(1f, 0.5f, 0.25f, 0.75f);

        Assert.Equal(SerializableValue.Type.Color, value.type);
        Color back = value;
        Assert.Equal(new Color(1f, 0.5f, 0.25f, 0.75f), back);
    }

    [Fact]
    public void TextThatIsNoColourReadsAsWhite()
    {
        var value = new SerializableValue { type = SerializableValue.Type.Color, valueStr = "RGBA(1)" };

        Color read = value;

        Assert.Equal(Color.white, read);
        Assert.Equal("RGBA(1)", value.valueStr);
    }
}
