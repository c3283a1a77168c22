using System;
using System.Linq;
using Evravel.TTS;
using Evravel.TTS.Data;
using EvravelServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSSpeakerGroupsTests
{
    [Fact]
    public void TheSpeakerGroupsOfAServiceComeFromTheServerAsTogglesAndTheFirstCanBeChosen()
    {
        using (var server = new EvravelTTSServerStandIn())
        {
            // Two groups under the same service code, added in the order they are expected to be
            // shown.
            server.AddSpecker("tests2-groups", "女声", "xiaoyun", "小云");
            server.AddSpecker("tests2-groups", "男声", "xiaogang", "小刚");
            Environment.SetEnvironmentVariable("EVRAVEL_TTS_SERVER", server.Address.TrimEnd('/'));
            TTSServer.BaseAddress = null;

            var root = new GameObject("groups", typeof(RectTransform));
            root.SetActive(false);
            var groups = root.AddComponent<TTSConfigSpeckerGroup>();
            var container = UiKit.Add<GridLayoutCustom>("container", root);
            // The prefab itself sits under the container, which is why only active drawers are
            // counted below.
            var prefab = UiKit.Add<Toggle>("prefab", container.gameObject).gameObject.AddComponent<TTSGroupDrawer>();
            UiKit.Set(prefab, "toggle", prefab.GetComponent<Toggle>());
            UiKit.Set(prefab, "txtComponent", UiKit.Add<Text>("label", prefab.gameObject));
            UiKit.Set(groups, "prefab", prefab);
            UiKit.Set(groups, "layout", container);
            Evravel.TTS.Data.Role.TTSSpeckerGroup chosen = null;
            ((UnityEngine.Events.UnityEvent<Evravel.TTS.Data.Role.TTSSpeckerGroup>)UiKit.Get(groups, "onValueChanged")).AddListener(g => chosen = g);
            int drawn = 0;
            groups.onDrawListFinished.AddListener(() => drawn++);
            try
            {
                root.SetActive(true);
                EngineLoop.RunFrame(0.02f);
                groups.RedrawList(new TTSService { code = "tests2-groups" });
                UiKit.RunUntil(() => drawn != 0);
                // Drawers are named after their groups, which is what the check compares.
                var shown = container.GetComponentsInChildren<TTSGroupDrawer>().Where(d => d.gameObject.activeSelf).Select(d => d.name);
                Assert.Equal(new[] { "女声", "男声" }, shown);

                EngineLoop.RunFrame(0.02f);
                // CheckFirst both returns the first group and fires onValueChanged, which is what
                // sets chosen.
                Assert.Equal("女声", ((Evravel.TTS.Data.Role.TTSSpeckerGroup)UiKit.Call(groups, "CheckFirst")).name);
                Assert.Equal("女声", chosen.name);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
        }
    }
}
