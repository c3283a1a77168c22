/*
 * Checks how an animation row in the character animation window gets its label and decides whether
 * it is visible. The label comes from the "Chinese" word list on the loaded Data asset.
 * MatchKeyword then shows or hides the row by group and keyword. The test adds its own translation
 * entry to that shared list, creating the list if the asset has none, and puts the asset back as
 * it was in the finally block.
 */
using System.Collections.Generic;
using TalbevikCor.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationListFilterTests
{
    [Fact]
    public void AnAnimationRowShowsForItsGroupWhenTheKeywordMatchesItsNameOrItsChineseLabel()
    {
        EditorAssets.Put();
        var data = Resources.Load("Data/Data");
        // Kept so the finally block knows whether the list existed before; if it was null, the
        // test creates one and sets it back to null afterwards.
        var words = (List<WordsTranslate>)UiKit.Get(data, "Chinese");
        if (words == null) UiKit.Set(data, "Chinese", new List<WordsTranslate>());
        var list = (List<WordsTranslate>)UiKit.Get(data, "Chinese");
        var entry = new WordsTranslate { Key = "wave", Words = "挥手" };
        list.Insert(0, entry); // ahead of any placeholder an earlier lookup left
        var row = UiKit.Add<CharacterAnimationsWindow_AnimateLi>("row");
        row.txt = UiKit.Add<Text>("label", row.gameObject);
        try
        {
            var info = System.Activator.CreateInstance(UiKit.Type("CharacterAnimationsWindow+chilInfo"));
            UiKit.Set(info, "group", "greet");
            UiKit.Set(info, "name", "wave");
            UiKit.Set(info, "animateName", "Greet_Wave_01");
            UiKit.Call(row, "SetAnimate", null, "Greet_Wave_01");
            UiKit.Call(row, "SetInfo", info);
            // The label is the translation of the info's name "wave", not the animate name
            // "Greet_Wave_01".
            Assert.Equal("挥手", row.txt.text);

            // "WAVE_0" is not part of "wave" but is part of "Greet_Wave_01" once case is ignored,
            // so matching reaches the animate name; an empty group is not compared.
            UiKit.Call(row, "MatchKeyword", "WAVE_0", "");
            Assert.True(row.gameObject.activeSelf);
            // A keyword taken from the Chinese label also matches.
            UiKit.Call(row, "MatchKeyword", "挥", "greet");
            Assert.True(row.gameObject.activeSelf);
            UiKit.Call(row, "MatchKeyword", "run", "greet");
            Assert.False(row.gameObject.activeSelf);
            // A blank keyword leaves the row shown within its own group.
            UiKit.Call(row, "MatchKeyword", " ", "greet");
            Assert.True(row.gameObject.activeSelf);
            // 其他分组: 不看关键字
            UiKit.Call(row, "MatchKeyword", "wave", "dance");
            Assert.False(row.gameObject.activeSelf);
        }
        finally
        {
            // Removing the one inserted entry leaves any entries that were already there in place.
            list.Remove(entry);
            if (words == null) UiKit.Set(data, "Chinese", null);
            Object.DestroyImmediate(row.gameObject);
        }
    }
}
