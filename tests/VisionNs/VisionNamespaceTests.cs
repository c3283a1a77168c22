/*
 * Checks three pieces of editor config: key translation with splitting on underscores,
 * error-texture lookup by tag, and overlap tests between clip ranges.
 */
using System.Collections.Generic;
using TalbevikCor.Tools;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class VisionNamespaceTests
{
    [Fact]
    public void TranslateSplitsAnUnknownKeyAndRemembersTheUntranslatedPart()
    {
        var config = ScriptableObject.CreateInstance<Vision.Config.EditorConfig>();
        var words = new List<WordsTranslate> { new WordsTranslate { Key = "move", Words = "移动" } };
        UiKit.Set(config, "Chinese", words);

        // Worked case: move_left splits into move, found as 移动, and left, not found and kept as it
        // is, and the parts are joined with a space. The untranslated left is added to the list
        // with itself as its words, and ClearTranslateUnUsed removes it again.
        Assert.Equal("移动 left", config.GetTranslateCH("move_left"));
        Assert.Contains(words, w => w.Key == "left" && w.Words == "left");
        config.ClearTranslateUnUsed();
        Assert.Single(words);
    }

    [Fact]
    public void AnUnknownErrorTextureTagFallsBackToTheFirst()
    {
        var config = ScriptableObject.CreateInstance<Vision.Config.EditorConfig>();
        var first = new Texture2D(1, 1);
        var missing = new Texture2D(2, 2);
        UiKit.Set(config, "GlobalErrorTextures", new[]
        {
            new Vision.Config.TextureReference { TextureTag = "default", Texture = first },
            new Vision.Config.TextureReference { TextureTag = "missing", Texture = missing },
        });

        Assert.Same(missing, config.GetErrorT("missing"));
        Assert.Same(first, config.GetErrorT("no-such-tag"));
    }

    /// <summary>
    /// A bare subclass gives the test ClipRange objects to build.
    /// </summary>
    class Range : ClipRange { }

    [Fact]
    public void ClipRangesThatOnlyTouchDoNotCrossButIdenticalOnesDo()
    {
        var a = new Range { start = 0f, end = 2f };
        var touching = new Range { start = 2f, end = 4f };
        var overlapping = new Range { start = 1f, end = 3f };
        var same = new Range { start = 0f, end = 2f };

        // Ranges [0,2] and [2,4] share only the point 2, which does not count as crossing. A real
        // overlap, containment or an identical range does.
        Assert.False(a.Cross(touching));
        Assert.True(a.Cross(overlapping));
        Assert.True(a.Cross(-1f, 5f));
        Assert.True(a.Cross(same));
        Assert.True(a.Cross(0f, 2f));
    }
}
