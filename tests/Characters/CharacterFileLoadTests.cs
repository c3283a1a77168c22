/*
 * Writes a saved character file to a temporary path, loads it with VisionFileCharacter.CreateFrom,
 * and checks the values read back. These cover the name, display name, base motion, position,
 * scale, file guid and features, plus the emotion and path clip lists. The name comes from the
 * file name, while objectName becomes the display name.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CharacterFileLoadTests
{
    /// <summary>
    /// Besides the known lists, the JSON holds a list named NotACharacterList, an unknown top-level
    /// field, a repeated "blink" feature and a path key with no time; the asserts below expect
    /// exactly one emotion, one path and one key back.
    /// </summary>
    const string Saved = @"{
  ""data"": {
    ""CharacterEmotion"": [ { ""emotion"": ""微笑"", ""start"": 1, ""end"": 2.5, ""ObjectID"": 7, ""TimelineID"": 1, ""editorAuth"": 0 } ],
    ""CharacterMotivate"": [ { ""Type"": ""NaviRotate"", ""isLocal"": true, ""Keys"": [
        { ""time"": 1.5, ""position"": { ""x"": 1, ""y"": 0, ""z"": 2 }, ""rotation"": { ""x"": 0, ""y"": 0, ""z"": 0, ""w"": 1 } },
        { ""position"": { ""x"": 9, ""y"": 9, ""z"": 9 } } ] } ],
    ""NotACharacterList"": [ { ""start"": 3 } ]
  },
  ""character"": { ""objectName"": ""小明"", ""baseMotion"": ""idle"", ""hash"": ""h1"", ""Height"": 1.7, ""Weight"": 60, ""source"": { ""Type"": """" } },
  ""position"": { ""x"": 1, ""y"": 2, ""z"": 3 },
  ""Scale"": 1.25,
  ""fileGuid"": ""guid-1"",
  ""features"": [ ""blink"", ""blink"", ""lipsync"" ],
  ""unknown"": 5
}";

    [Fact]
    public void ASavedCharacterFileReadsBackItsNameClipsPathAndPlacement()
    {
        // The "N" format makes a 32-hex-digit name with no dashes, so each run writes its own
        // file.
        string file = Path.Combine(Path.GetTempPath(), "role_" + System.Guid.NewGuid().ToString("N") + ".char");
        File.WriteAllText(file, Saved);
        try
        {
            var character = (VisionFileCharacter)UiKit.Call(typeof(VisionFileCharacter), "CreateFrom", file);
            // The file name without ".char", not objectName, becomes Name.
            Assert.Equal(Path.GetFileNameWithoutExtension(file), character.Name);
            Assert.Equal("小明", UiKit.Call(character, "GetDisplayName"));
            Assert.Equal("idle", UiKit.Call(character, "GetBaseMotion"));
            Assert.Equal(new Vector3(1, 2, 3), character.position);
            Assert.Equal(1.25f, character.Scale);
            Assert.Equal("guid-1", character.fileGuid);
            Assert.True(character.ContainsFeature("lipsync"));

            var emotion = (CharacterEmotion)Assert.Single(character.GetContents<CharacterEmotion>());
            Assert.Equal("微笑", emotion.emotion);
            Assert.Equal(new[] { 1f, 2.5f }, new[] { emotion.start, emotion.end });
            Assert.Equal(7, emotion.ObjectID);

            var path = (CharacterMotivate)Assert.Single(character.GetContents<CharacterMotivate>());
            Assert.Equal(NaviType.NaviRotate, path.Type);
            // Of the two keys in the file, only the one with a time comes back.
            var key = Assert.Single(path.Keys);
            Assert.Equal(1.5f, key.time);
            Assert.Equal(new Vector3(1, 0, 2), key.position);
            // The file carries no version for the path, yet the loaded path reports version 2.
            Assert.Equal(2, path.version);
        }
        finally { File.Delete(file); }
    }
}
