using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class MultiTypeResourcePanelTests : IDisposable
{
    readonly ResourceStandIn server = new ResourceStandIn("fsv.0/weather/rain.bin", "fsv.0/weather/wind.bin", "fsv.1/weather/snow.bin", "fsv.1/city/road.bin");

    public MultiTypeResourcePanelTests() { EditorAssets.Put(); }

    public void Dispose() => server.Dispose();

    [Fact]
    public void APanelOverSeveralLibrariesMergesCategoriesOfOneNameAndListsEachAssetOnce()
    {
        // "全部" holds both libraries' roots: the same query twice, its assets listed once
        var panel = UiKit.Add<EvravelAssetPanelMultipleTypies>("panel");
        // The panel stays inactive while its fields are set, so its startup code runs only on
        // SetActive(true) with everything wired.
        panel.gameObject.SetActive(false);
        var list = UiKit.Add<RectTransform>("list", UiKit.Add<RectTransform>("view", panel.gameObject).gameObject);
        var clip = UiKit.Add<EvravelAssetPanelClip>("clip", list.gameObject);
        var categories = UiKit.Add<Dropdown>("categories", panel.gameObject);
        UiKit.Set(panel, "typies", new List<EvravelAssetType> { (EvravelAssetType)0, (EvravelAssetType)1 });
        UiKit.Set(panel, "prefab", clip);
        UiKit.Set(panel, "keywordField", UiKit.Add<VisionSearchField>("search", panel.gameObject));
        UiKit.Set(panel, "page", UiKit.Add<VisionPageProvider>("page", panel.gameObject));
        UiKit.Set(panel, "categories", categories);
        panel.gameObject.SetActive(true);
        try
        {
            Func<string[]> shown = () => list.GetComponentsInChildren<EvravelAssetPanelClip>().Select(c => c.loadedAssetInfo?.name).ToArray();
            UiKit.RunUntil(() => categories.options.Count >= 3 && shown().Length >= 2);
            // Twenty more frames give any late or duplicate answer time to reach the list before
            // its exact contents are checked.
            for (int i = 0; i < 20; i++) { EngineLoop.RunFrame(); System.Threading.Thread.Sleep(5); }

            Assert.Equal("全部", categories.options[0].text);
            // The order of the merged categories is not fixed, so they are sorted before
            // comparing.
            Assert.Equal(new[] { "city", "weather" }, categories.options.Skip(1).Select(o => o.text).OrderBy(t => t));
            Assert.Equal(new[] { "rain", "wind" }, shown());
        }
        finally
        {
            UnityEngine.Object.Destroy(panel.gameObject);
        }
    }
}
