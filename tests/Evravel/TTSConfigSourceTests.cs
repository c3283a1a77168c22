using System.Linq;
using Evravel.TTS;
using Evravel.TTS.Data;
using EvravelServer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[Collection("EngineLoop")]
public class TTSConfigSourceTests
{
    // The provider row as the scene has it: two template toggles with a label, under one parent.
    private static (TTSConfigSource source, GameObject row) Panel()
    {
        var row = new GameObject("row", typeof(RectTransform));
        var aliyun = UiKit.Add<Toggle>("aliyun", row);
        // Only this toggle gets a label, yet both shown toggles are read for one below, so the
        // toggles the source shows must carry this one's label.
        UiKit.Add<Text>("label", aliyun.gameObject);
        var baker = UiKit.Add<Toggle>("baker", row);
        var source = new GameObject("source").AddComponent<TTSConfigSource>();
        UiKit.Set(source, "aliyun", aliyun);
        UiKit.Set(source, "baker", baker);
        return (source, row);
    }

    /// <summary>
    /// Read by field name; the first test listens on it to learn which service was chosen.
    /// </summary>
    private static UnityEvent<TTSService> ServiceChanged(TTSConfigSource source)
    {
        return (UnityEvent<TTSService>)UiKit.Get(source, "onServiceChanged");
    }

    [Fact]
    public void TheProvidersOfTheServerBecomeTogglesAndTheFirstIsChosen()
    {
        using (var server = new EvravelTTSServerStandIn())
        {
            server.AddSpecker("alitts", "女声", "xiaoyun", "小云");
            server.AddSpecker("baitts", "男声", "jiang", "姜");
            TTSServer.BaseAddress = server.Address;
            var (source, row) = Panel();
            TTSService chosen = null;
            ServiceChanged(source).AddListener(s => chosen = s);

            // Two frames give the source time to ask the server and build its toggles.
            EngineLoop.RunFrame(0.02f);
            EngineLoop.RunFrame(0.02f);

            var shown = row.GetComponentsInChildren<Toggle>().Where(t => t.gameObject.activeSelf).ToArray();
            // The labels are the providers' codes, in the order they were added to the server.
            Assert.Equal(new[] { "alitts", "baitts" }, shown.Select(t => t.GetComponentInChildren<Text>().text));
            Assert.True(shown[0].isOn);
            Assert.Equal("alitts", chosen.code);
            Object.Destroy(row);
            Object.Destroy(source.gameObject);
        }
    }

    [Fact]
    public void WithoutAnAnswerTheProvidersAreAskedAgainFiveSecondsLater()
    {
        using (var server = new EvravelTTSServerStandIn())
        {
            server.AddSpecker("alitts", "女声", "xiaoyun", "小云");
            // An address with nothing to answer it, so the first request gets no reply.
            TTSServer.BaseAddress = "http://127.0.0.1:9/";
            var (source, row) = Panel();

            EngineLoop.RunFrame(0.02f);
            EngineLoop.RunFrame(0.02f);
            Assert.DoesNotContain(row.GetComponentsInChildren<Toggle>(), t => t.gameObject.activeSelf);

            // The address is corrected before the retry is due; at 4.9 s nothing is shown yet, so
            // the retry has not come early, and RunUntil then waits for it to bring the toggles.
            TTSServer.BaseAddress = server.Address;
            EngineLoop.RunFrame(4.9f);
            Assert.DoesNotContain(row.GetComponentsInChildren<Toggle>(), t => t.gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => row.GetComponentsInChildren<Toggle>().Any(t => t.gameObject.activeSelf), 10, 0.1f));
            Object.Destroy(row);
            Object.Destroy(source.gameObject);
        }
    }
}
