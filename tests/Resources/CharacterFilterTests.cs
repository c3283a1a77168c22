/*
 * Checks the character filter. Enabling it fills the style dropdown from the panel's styleNames,
 * and a keyword applied on end of edit hides, on the next frame, each tile whose name holds none
 * of the keyword's space-separated words. The panel's tile list is reached through its ds member
 * and filled with tiles named after their descriptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterFilterTests
{
    [Fact]
    public void AKeywordTypedInTheCharacterFilterShowsOnlyTheTilesWhoseNameHoldsAWordOfIt()
    {
        var root = new GameObject("characters", typeof(RectTransform));
        root.SetActive(false);
        var panel = root.AddComponent<ResourcesPanelCharacter>();
        // styleNames is set before the root is activated, so the dropdown is built from this list.
        UiKit.Set(panel, "styleNames", new List<string> { "古风", "现代" });
        var ds = UiKit.Get(panel, "ds");
        var tiles = (List<ResourcesPanelCharacterClip>)UiKit.Get(ds, "alreadyDisplay");
        foreach (var desc in new[] { "红 外套", "蓝 外套", "红 帽子" })
            tiles.Add(UiKit.Add<ResourcesPanelCharacterClip>(desc, root));

        var filter = UiKit.Add<ResourcesPanelCharacterFilter>("filter", root);
        var keyword = UiKit.Add<InputField>("keyword", filter.gameObject);
        var style = UiKit.Add<Dropdown>("style", filter.gameObject);
        UiKit.Set(filter, "keywordInputField", keyword);
        UiKit.Set(filter, "packageFiter", UiKit.Add<Dropdown>("package", filter.gameObject));
        UiKit.Set(filter, "styleFiter", style);
        UiKit.Set(filter, "carryFiter", UiKit.Add<Dropdown>("carry", filter.gameObject));
        UiKit.Set(filter, "typeFiter", UiKit.Add<Dropdown>("type", filter.gameObject));
        try
        {
            root.SetActive(true);
            // 每次显示时下拉框按面板当前的列表重建
            Assert.Equal(new[] { "古风", "现代" }, style.options.Select(o => o.text));
            EngineLoop.RunFrame(0.02f);

            keyword.text = "红";
            keyword.onEndEdit.Invoke(keyword.text);
            // The filter is not applied during onEndEdit itself: tile 1 (蓝 外套) stays shown until a
            // frame has run.
            Assert.True(tiles[1].gameObject.activeSelf);
            EngineLoop.RunFrame(0.02f);
            Assert.Equal(new[] { true, false, true }, tiles.Select(t => t.gameObject.activeSelf));

            // The two spaces still split the text into 帽子 and 外套; every tile holds one of them, so
            // all three are shown.
            keyword.text = "帽子  外套";
            keyword.onEndEdit.Invoke(keyword.text);
            EngineLoop.RunFrame(0.02f);
            Assert.Equal(new[] { true, true, true }, tiles.Select(t => t.gameObject.activeSelf));
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
