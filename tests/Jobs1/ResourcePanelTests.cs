using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ResourcePanelTests : IDisposable
{
    readonly LocalHttp server = new LocalHttp();
    readonly string oldServer = TelvarelAsset.Server;
    public ResourcePanelTests()
    {
        EditorAssets.Put();
        TelvarelAsset.Server = server.Address;
    }

    public void Dispose()
    {
        TelvarelAsset.Server = oldServer;
        server.Dispose();
    }

    string Items(int total, params string[] names) =>
        "{\"code\":\"OK\",\"data\":{\"total\":" + total + ",\"list\":[" +
        string.Join(",", names.Select(n => "{\"name\":\"" + n + "\",\"url\":\"" + server.Address + n + "\",\"md5\":\"" + n + "md5\"}")) + "]}}";

    [Fact]
    public void APanelLoadsItsCategoriesListsThePageAndSearchesAKeywordBothWays()
    {
        server.Route("/fsv.0/taxonomy", 200, "{\"code\":\"OK\",\"data\":{\"categories\":[{\"id\":3,\"name\":\"weather\"}]}}");
        server.Route("/fsv.0?page=1&pagesize=21", 200, Items(43, "rain", "wind"));
        server.Route("/fsv.0?page=1&pagesize=21&search=rain", 200, Items(1, "rain"));
        server.Route("/fsv.0?page=1&pagesize=21&contain=rain", 200, Items(2, "rain", "heavy rain"));

        var panel = UiKit.Add<EvravelAssetPanel>("panel");
        panel.gameObject.SetActive(false);
        var list = UiKit.Add<RectTransform>("list", UiKit.Add<RectTransform>("view", panel.gameObject).gameObject);
        var clip = UiKit.Add<EvravelAssetPanelClip>("clip", list.gameObject);
        var search = UiKit.Add<VisionSearchField>("search", panel.gameObject);
        var input = UiKit.Add<InputField>("input", search.gameObject);
        UiKit.Set(search, "input", input);
        var page = UiKit.Add<VisionPageProvider>("page", panel.gameObject);
        var categories = UiKit.Add<Dropdown>("categories", panel.gameObject);
        UiKit.Set(panel, "prefab", clip);
        UiKit.Set(panel, "keywordField", search);
        UiKit.Set(panel, "page", page);
        UiKit.Set(panel, "categories", categories);
        panel.gameObject.SetActive(true);
        try
        {
            Func<string[]> shown = () => list.GetComponentsInChildren<EvravelAssetPanelClip>().Select(c => c.loadedAssetInfo?.name).ToArray();
            UiKit.RunUntil(() => shown().Length == 2);
            Assert.Equal(new[] { "全部", "weather" }, categories.options.Select(o => o.text));
            Assert.Equal(new[] { "rain", "wind" }, shown());
            // 43 items at 21 a page
            Assert.Equal(3, page.MaxCount);

            input.text = "rain ";
            input.onEndEdit.Invoke(input.text);
            // a keyword is searched for twice: as a search term and as a part of names
            UiKit.RunUntil(() => server.Requested.Count == 4);
            Assert.Contains("/fsv.0?page=1&pagesize=21&search=rain", server.Requested);
            Assert.Contains("/fsv.0?page=1&pagesize=21&contain=rain", server.Requested);
        }
        finally
        {
            UnityEngine.Object.Destroy(panel.gameObject);
        }
    }
}
