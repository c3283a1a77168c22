using System;
using System.Linq;
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using EvravelServer;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSMixJobTests
{
    [Fact]
    public void AMixedTextComesBackAsAnAudioClipAsLongAsTheTextAndIsKeptInTheHistory()
    {
        using (var server = new EvravelTTSServerStandIn())
        {
            server.AddAccount("7", 100);
            server.AddSpecker("local", "女声", "xiaoyun", "小云");
            Environment.SetEnvironmentVariable("EVRAVEL_TTS_SERVER", server.Address.TrimEnd('/'));
            TTSServer.BaseAddress = null;
            var conf = EvravelTTSUtil.CreateTaskConfigutation("xiaoyun", "髣髴兮若轻云之蔽月。", new TTSService { code = "local" }, 50, AudioFormat.wav, 0);

            ResponseTTSTask done = null;
            UiKit.Call(typeof(TTSHelper), "BeginTTSMix", "7", conf, (Action<ResponseTTSTask>)(r => done = r));
            // Drives frames until the callback has delivered the finished task.
            UiKit.RunUntil(() => done != null);
            Assert.Equal("Completed", done.data.status);

            var res = (TTSMixerResult)UiKit.Call(typeof(TTSHelper), "CreateResult", done, conf.text);
            var history = UiKit.Type("TTSHistory");
            var before = UiKit.Get(history, "version");
            var ready = false;
            UiKit.Call(typeof(TTSHelper), "GetReadyCallback", res, (Action)(() => ready = true));
            // Waiting for both the ready callback and a changed history version means the record
            // already exists when it is read below.
            UiKit.RunUntil(() => ready && !UiKit.Get(history, "version").Equals(before));

            Assert.True(res.isFileReady());
            Assert.Equal(10 * EvravelTTSServerStandIn.SecondsPerChar, res.Audio.length, 2);
            var last = ((System.Collections.IList)UiKit.Get(history, "records")).Cast<object>().Last();
            Assert.Same(res, UiKit.Get(last, "Result"));
            Assert.Same(conf, UiKit.Get(last, "Config"));
        }
    }
}
