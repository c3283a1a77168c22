using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AssetPanelFilterTests
{
    /// <summary>
    /// Runs frames until done holds, then asserts it, so a wait that gives up fails right here
    /// instead of at a later, less clear check.
    /// </summary>
    static void Until(Func<bool> done)
    {
        UiKit.RunUntil(done);
        Assert.True(done());
    }

    [Fact]
    public void TheCategoriesFillTheDropdownAndChoosingOneOrSearchingAllFetchesTheListOrReportsTheServersError()
    {
        var server = new ResourceStandIn("fsv.image/人物/男孩.png", "fsv.image/道具/椅子.obj");
        var go = new GameObject("image filter", typeof(RectTransform));
        try
        {
            go.SetActive(false);
            var filter = go.AddComponent<ResourcesPanelAssetsProvider>();
            var search = UiKit.Add<VisionSearchField>("search", go);
            var input = UiKit.Add<InputField>("input", search.gameObject);
            UiKit.Set(search, "input", input);
            var dropdown = UiKit.Add<Dropdown>("categories", go);
            dropdown.captionText = UiKit.Add<Text>("caption", dropdown.gameObject);
            UiKit.Set(filter, "keyworkInputField", search);
            UiKit.Set(filter, "categoryDropdown", dropdown);
            string error = null;
            filter.onError.AddListener(e => error = e);
            go.SetActive(true);
            EngineLoop.RunFrame();
            // Two categories give three options, with index 0 used for all categories, which is
            // why 道具 sits at index 2.
            Until(() => dropdown.options.Count == 3);
            Assert.Equal("道具", dropdown.options[2].text);

            dropdown.value = 2;
            Until(() => filter.State == TelvarelFetchStep.Finished);
            Assert.Equal("椅子", filter.ItemList[0].name);

            dropdown.value = 0;
            Until(() => filter.State == TelvarelFetchStep.Finished);
            // Option 0 fetches across every category, so both files come back.
            Assert.Equal(2, filter.ItemList.Length);
            // The search starts on onEndEdit, so the text is set and the event is raised by hand.
            input.text = "男";
            input.onEndEdit.Invoke("男");
            Until(() => filter.State == TelvarelFetchStep.Finished);
            Assert.Equal("男孩", Assert.Single(filter.ItemList).name);
            // a category gone from the server is reported with the server's message; the list stays
            System.IO.Directory.Delete(server.Folder + "/fsv.image/道具", true);
            dropdown.value = 2;
            Until(() => filter.State == TelvarelFetchStep.Error);
            Assert.Equal("没有这个分类", error);
            // The single item from the last search is still listed after the failed fetch.
            Assert.Single(filter.ItemList);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(go);
            server.Dispose();
        }
    }
}
