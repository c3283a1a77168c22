using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ResourcePanelTests : IDisposable
{
    // 23 assets in one category of library fsv.0
    readonly ResourceStandIn server = new ResourceStandIn(Enumerable.Range(0, 21).Select(i => "fsv.0/weather/w" + i.ToString("00") + ".bin")
        .Concat(new[] { "fsv.0/weather/rain.bin", "fsv.0/weather/heavy rain.bin" }).ToArray());

    public ResourcePanelTests() { EditorAssets.Put(); }

    public void Dispose() => server.Dispose();

    // a panel as its scene holds it (view, list, item template, search field, pager, categories), inactive until set up
    internal static (EvravelAssetPanel, RectTransform, InputField, Dropdown) Panel<TClip>() where TClip : EvravelAssetPanelClip
    {
        var panel = UiKit.Add<EvravelAssetPanel>("panel");
        panel.gameObject.SetActive(false);
        var list = UiKit.Add<RectTransform>("list", UiKit.Add<RectTransform>("view", panel.gameObject).gameObject);
        var search = UiKit.Add<VisionSearchField>("search", panel.gameObject);
        var input = UiKit.Add<InputField>("input", search.gameObject);
        UiKit.Set(search, "input", input);
        var categories = UiKit.Add<Dropdown>("categories", panel.gameObject);
        UiKit.Set(panel, "prefab", UiKit.Add<TClip>("clip", list.gameObject));
        UiKit.Set(panel, "keywordField", search);
        UiKit.Set(panel, "page", UiKit.Add<VisionPageProvider>("page", panel.gameObject));
        UiKit.Set(panel, "categories", categories);
        return (panel, list, input, categories);
    }

    [Fact]
    public void APanelLoadsItsCategoriesListsThePageAndSearchesAKeywordBothWaysListingWhatEitherFinds()
    {
        var (panel, list, input, categories) = Panel<EvravelAssetPanelClip>();
        var page = (VisionPageProvider)UiKit.Get(panel, "page");
        panel.gameObject.SetActive(true);
        try
        {
            Func<string[]> shown = () => list.GetComponentsInChildren<EvravelAssetPanelClip>().Select(c => c.loadedAssetInfo?.name).ToArray();
            UiKit.RunUntil(() => shown().Length == 21);
            Assert.Equal(new[] { "全部", "weather" }, categories.options.Select(o => o.text));
            Assert.Equal(new[] { "heavy rain", "rain", "w00" }, shown().Take(3));
            // 23 items at 21 a page
            Assert.Equal(2, page.MaxCount);

            input.text = "rain ";
            input.onEndEdit.Invoke(input.text);
            // a keyword is searched for twice: as a search term and as a part of names
            Func<string, TelvarelQueryResponse> answer = f => (TelvarelQueryResponse)UiKit.Get(panel, f);
            UiKit.RunUntil(() => answer("responseA") != null && answer("responseB") != null);
            Assert.Equal(new[] { "heavy rain", "rain" }, answer("responseA").data.list.Select(a => a.name));
            Assert.Equal(new[] { "heavy rain", "rain" }, answer("responseB").data.list.Select(a => a.name));
            // the two answers are listed together (an asset found both ways twice)
            UiKit.RunUntil(() => shown().Length == 4);
            Assert.Equal(new[] { "heavy rain", "rain", "heavy rain", "rain" }, shown());

            // no hit: the list is emptied and the panel's empty tip shows
            input.text = "snow";
            input.onEndEdit.Invoke(input.text);
            UiKit.RunUntil(() => shown().Length == 0);
            Assert.Empty(shown());
            Assert.True(((GameObject)UiKit.Get(panel, "emptyListTips")).activeSelf);
        }
        finally
        {
            UnityEngine.Object.Destroy(panel.gameObject);
        }
    }
}
