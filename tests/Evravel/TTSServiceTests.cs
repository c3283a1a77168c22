using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using EvravelServer;
using Xunit;

// The server address is one setting for the whole program, so these tests run one at a time with the others that set it.
[Collection("EngineLoop")]
public class TTSServiceTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own server and
    /// a full balance.
    /// </summary>
    private readonly EvravelTTSServerStandIn server = new EvravelTTSServerStandIn();
    private readonly TTSService service = new TTSService { code = "local" };

    public TTSServiceTests()
    {
        // Account 7 holds 20 words, so a ten-character task uses half of it and a 21-character
        // task goes over.
        server.AddAccount("7", 20);
        server.AddSpecker("local", "女声", "xiaoyun", "小云");
        // The setting a run uses to point the program at this machine.
        Environment.SetEnvironmentVariable("EVRAVEL_TTS_SERVER", server.Address.TrimEnd('/'));
        TTSServer.BaseAddress = null;
    }

    public void Dispose() => server.Dispose();

    /// <summary>
    /// A request time stamp in Unix milliseconds as text, taken fresh for each call.
    /// </summary>
    private static string Now() => EvravelUtil.ComputeTimeTick_ms_Unix().ToString();

    /// <summary>
    /// Polls every 50 ms until the task reports Completed or 10 s have passed, and returns the last
    /// state either way, so a timeout shows up as a failed status check.
    /// </summary>
    private static ResponseTTSTask WaitFinished(string taskId, string token)
    {
        var watch = Stopwatch.StartNew();
        while (true)
        {
            var state = EvravelTTSUtil.QueryTaskState(taskId, Now(), token);
            if (state.data.status == "Completed" || watch.ElapsedMilliseconds > 10000) return state;
            Thread.Sleep(50);
        }
    }

    [Fact]
    public void ATaskGoesFromRequestToAnAudioFileAsLongAsTheText()
    {
        string sid = null;
        // The callback is handed the same token the reply carries.
        var token = EvravelUtil.GetToken("7", s => sid = s).data.token;
        Assert.Equal(token, sid);

        // Ten characters at twice the normal rate; the volume is raised to the least the server takes.
        var conf = EvravelTTSUtil.CreateTaskConfigutation("xiaoyun", "髣髴兮若轻云之蔽月。", service, 0, AudioFormat.wav, 900);
        Assert.Equal(1, conf.volume);
        Assert.Equal(500, conf.speechRate);
        var created = EvravelTTSUtil.CreateTTSTask(conf, Now(), token);
        Assert.Equal("OK", created.code);

        var done = WaitFinished(created.data.taskId, token);
        Assert.Equal("Completed", done.data.status);

        var file = Path.GetTempFileName();
        try
        {
            new WebClient().DownloadFile(done.data.audioUrl, file);
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                // In the canonical WAV header byte 28 holds the byte rate and byte 40 the data
                // size, so their quotient is the length in seconds; at twice the normal rate ten
                // characters take half of 10 × SecondsPerChar.
                reader.BaseStream.Position = 28;
                int byteRate = reader.ReadInt32();
                reader.BaseStream.Position = 40;
                double seconds = reader.ReadInt32() / (double)byteRate;
                Assert.Equal(10 * EvravelTTSServerStandIn.SecondsPerChar / 2, seconds, 2);
            }
        }
        finally
        {
            File.Delete(file);
        }

        var usage = EvravelTTSUtil.QueryTTSUage(Now(), token).data;
        // 10 of the 20 words are used, one per character of the task.
        Assert.Equal(20, usage.totalWord);
        Assert.Equal(10, usage.usesWord);
    }

    [Fact]
    public void ATaskLongerThanTheWordsLeftIsRefusedWithTheServersReason()
    {
        var token = EvravelUtil.GetToken("7").data.token;
        // 21 characters against a balance of 20 words.
        var conf = EvravelTTSUtil.CreateTaskConfigutation("xiaoyun", new string('字', 21), service, 50, AudioFormat.wav, 0);

        var refused = EvravelTTSUtil.CreateTTSTask(conf, Now(), token);

        Assert.Equal("InsufficientBalance", refused.code);
        Assert.False(string.IsNullOrEmpty(refused.msg));
        // The refused task takes no words.
        Assert.Equal(0, EvravelTTSUtil.QueryTTSUage(Now(), token).data.usesWord);
    }

    [Fact]
    public void AUserTheServerDoesNotKnowGetsNoToken()
    {
        bool called = false;
        // Account 8 was never added to the server.
        var response = EvravelUtil.GetToken("8", s => called = true);

        Assert.NotEqual("OK", response.code);
        Assert.Null(response.data);
        Assert.False(called);
    }

    [Fact]
    public void TheSpeckersOfAServiceComeGroupedFromTheServer()
    {
        // services[0] is the only provider the constructor added.
        var services = EvravelUtil.GetTTSServices(null).data;
        var list = EvravelUtil.GetSpeckerList(services[0]);

        Assert.Equal("ok", list.code.ToLower());
        // Speakers come grouped under the group name given to AddSpecker, with each speaker's id
        // inside its group.
        Assert.Equal("女声", list.data[0].name);
        Assert.Equal("xiaoyun", list.data[0].speckers[0].id);
        Assert.EndsWith(".wav", list.data[0].speckers[0].profile.auditionUrl);
    }
}
