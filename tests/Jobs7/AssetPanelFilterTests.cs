using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs7
{
    [Collection("UnityEngine loop")]
    public class AssetPanelFilterTests
    {
        static void Until(Func<bool> done)
        {
            UiKit.RunUntil(done);
            Assert.True(done());
        }

        [Fact]
        public void TheCategoriesFillTheDropdownAndChoosingOneOrSearchingAllFetchesTheListOrReportsTheServersError()
        {
            var oldServer = TelvarelAsset.Server;
            var server = new LocalHttp();
            TelvarelAsset.Server = server.Address;
            var go = new GameObject("image filter", typeof(RectTransform));
            try
            {
                server.Route("/fsv.image/taxonomy", 200, "{\"code\":\"ok\",\"msg\":\"ok\",\"data\":{\"categories\":[{\"id\":3,\"name\":\"人物\"},{\"id\":7,\"name\":\"道具\"}]}}");
                server.Route("/fsv.image?catid=7", 200, "{\"code\":\"ok\",\"msg\":\"OK\",\"data\":{\"list\":[{\"name\":\"椅子\"}],\"total\":1}}");
                server.Route("/fsv.image", 200, "{\"code\":\"ok\",\"msg\":\"\",\"data\":{\"list\":[],\"total\":0}}");
                server.Route("/fsv.image?search=rain", 200, "{\"code\":\"1\",\"msg\":\"查询失败\"}");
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
                Until(() => dropdown.options.Count == 3);
                Assert.Equal("道具", dropdown.options[2].text);

                dropdown.value = 2;
                Until(() => filter.State == TelvarelFetchStep.Finished);
                Assert.Equal("椅子", filter.ItemList[0].name);

                dropdown.value = 0;
                Until(() => filter.State == TelvarelFetchStep.Finished);
                Assert.Empty(filter.ItemList);
                input.text = "rain";
                input.onEndEdit.Invoke("rain");
                Until(() => filter.State == TelvarelFetchStep.Error);
                Assert.Equal("查询失败", error);
                Assert.Empty(filter.ItemList);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
                TelvarelAsset.Server = oldServer;
                server.Dispose();
            }
        }
    }
}
