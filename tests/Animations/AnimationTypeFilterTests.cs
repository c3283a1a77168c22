/*
 * Builds a filter bar with one toggle row as its prefab, then asks it to draw two types. Three
 * rows appear: 全部动画 first and switched on, then each type in the given order. Switching a type on
 * raises onFilterChanged once with that type's name and turns the 全部动画 row off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationTypeFilterTests
{
    [Fact]
    public void TheFilterBarListsAllThenEachTypeAndReportsTheOneSwitchedOn()
    {
        var bar = new GameObject("filters", typeof(RectTransform));
        var filter = bar.AddComponent<AnimationScrpits3DTypeFilter>();
        var li = UiKit.Add<Toggle>("type", bar);
        var prefab = li.gameObject.AddComponent<AnimationScrpits3DTypeLi>();
        UiKit.Set(prefab, "toggle", li);
        UiKit.Set(prefab, "text", UiKit.Add<Text>("label", li.gameObject));
        UiKit.Set(filter, "prefab", prefab);
        var heard = new List<string>();
        filter.onFilterChanged.AddListener(heard.Add);
        try
        {
            UiKit.Call(filter, "RedrawTypies", new List<string> { "出场动画", "退场动画" });
            EngineLoop.RunFrame();
            // The prefab row is itself a child of the bar, so it is left out of the rows checked.
            var shown = bar.GetComponentsInChildren<AnimationScrpits3DTypeLi>().Where(t => t != prefab).ToList();
            Assert.Equal(new[] { "全部动画", "出场动画", "退场动画" }, shown.Select(t => t.GetComponentInChildren<Text>().text));
            Assert.True(shown[0].Toggle.isOn);

            shown[2].Toggle.isOn = true;
            Assert.Equal(new[] { "退场动画" }, heard);
            Assert.False(shown[0].Toggle.isOn);
        }
        finally { Object.DestroyImmediate(bar); }
    }
}
