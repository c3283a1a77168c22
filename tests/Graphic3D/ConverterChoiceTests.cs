/*
 * Checks that AssimpConverterFactory gives a mesh converter, asked for by type or by name, and
 * null for anything else.
 */
using Obsolute;
using Xunit;

[Collection("UnityEngine loop")]
public class ConverterChoiceTests
{
    [Fact]
    public void OnlyMeshesHaveAConverterWhetherAskedByTypeOrByName()
    {
        var factory = new AssimpConverterFactory();
        Assert.IsType<AssimpConverterMesh0>(factory.GetConverter<UnityEngine.Mesh>());
        Assert.Null(factory.GetConverter<UnityEngine.Texture2D>());
        Assert.IsType<AssimpConverterMesh0>(factory.GetConverter("Mesh0"));
        // Only the exact name "Mesh0" matches, so the lower-case "mesh" gets null.
        Assert.Null(factory.GetConverter("mesh"));
    }
}
