using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using EvravelServer;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSMixJobTests
{
    static void RunUntil(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 15000)
        {
            EngineLoop.RunFrame(0.25f);
            Thread.Sleep(10);
        }
    }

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
            Jobs2Kit.Call(typeof(TTSHelper), "BeginTTSMix", null, "7", conf, (Action<ResponseTTSTask>)(r => done = r));
            RunUntil(() => done != null);
            Assert.Equal("Completed", done.data.status);

            var res = (TTSMixerResult)Jobs2Kit.Call(typeof(TTSHelper), "CreateResult", null, done, conf.text);
            var history = Jobs2Kit.Type("TTSHistory");
            var before = Jobs2Kit.Get(history, "version");
            var ready = false;
            Jobs2Kit.Call(typeof(TTSHelper), "GetReadyCallback", null, res, (Action)(() => ready = true));
            RunUntil(() => ready && !Jobs2Kit.Get(history, "version").Equals(before));

            Assert.True(res.isFileReady());
            Assert.Equal(10 * EvravelTTSServerStandIn.SecondsPerChar, res.Audio.length, 2);
            var last = ((System.Collections.IList)Jobs2Kit.Get(history, "records")).Cast<object>().Last();
            Assert.Same(res, Jobs2Kit.Get(last.GetType(), "Result", last));
            Assert.Same(conf, Jobs2Kit.Get(last.GetType(), "Config", last));
        }
    }
}
