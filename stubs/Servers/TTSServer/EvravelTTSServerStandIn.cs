// Stand-in for the text-to-speech server, which can't be had here: an HTTP server on 127.0.0.1
// (EVRAVEL_TTS_SERVER points the client at it). It issues tokens only to the accounts it was given,
// counts the words each account uses against its quota, and turns each task into a WAV file whose
// length follows the text and the speech rate. It runs by itself:
//   TTSServer.exe <folder> [port]
// where <folder>/accounts.txt has a line "<uid> <words>" for each account and <folder>/speakers.txt a
// line "<service> <group> <id> <name>" for each speaker; the tests start it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInServers;

namespace EvravelServer
{
    public sealed class EvravelTTSServerStandIn : IDisposable
    {
        public const int SampleRate = 16000;
        /// <summary>Seconds one character takes at speech rate 0.</summary>
        public const double SecondsPerChar = 0.25;

        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();
        private readonly Dictionary<string, int> quota = new Dictionary<string, int>();
        private readonly Dictionary<string, int> used = new Dictionary<string, int>();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();
        private readonly JArray services = new JArray();
        private readonly Dictionary<string, JArray> groups = new Dictionary<string, JArray>();

        private class Job
        {
            public string Owner;
            public volatile byte[] Wav;
        }

        public string Address { get; }

        /// <summary>Listens on 127.0.0.1 at the port; 0 takes a free one.</summary>
        public EvravelTTSServerStandIn(int port = 0)
        {
            Address = Loopback.Listen(listener, port);
            Loopback.Serve(listener, Handle);
        }

        public static void Main(string[] args)
        {
            var (folder, port) = Loopback.Arguments(args, "TTSServer.exe <folder with accounts.txt and speakers.txt> [port]");
            var server = new EvravelTTSServerStandIn(port);
            foreach (var f in Lines(Path.Combine(folder, "accounts.txt"), 2))
            {
                server.AddAccount(f[0], int.Parse(f[1]));
            }
            foreach (var f in Lines(Path.Combine(folder, "speakers.txt"), 4))
            {
                server.AddSpecker(f[0], f[1], f[2], f[3]);
            }
            Console.WriteLine("TTS stand-in at " + server.Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The lines of a file that has them, split on blanks into at least the given number of fields.</summary>
        private static IEnumerable<string[]> Lines(string file, int fields)
        {
            if (!File.Exists(file)) return new string[0][];
            return File.ReadAllLines(file, Encoding.UTF8)
                .Select(l => l.Split(new[] { ' ', '\t' }, fields, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length == fields);
        }

        /// <summary>An account the server knows, with the words it has bought.</summary>
        public void AddAccount(string uid, int totalWord)
        {
            lock (gate) { quota[uid] = totalWord; used[uid] = 0; }
        }

        public void AddSpecker(string service, string group, string id, string name)
        {
            lock (gate)
            {
                if (!groups.ContainsKey(service))
                {
                    groups[service] = new JArray();
                    services.Add(new JObject { ["code"] = service, ["name"] = service, ["deduction"] = "1 word per character" });
                }
                var g = groups[service].FirstOrDefault(x => (string)x["name"] == group);
                if (g == null)
                {
                    g = new JObject { ["name"] = group, ["speckers"] = new JArray() };
                    groups[service].Add(g);
                }
                ((JArray)g["speckers"]).Add(new JObject
                {
                    ["id"] = id,
                    ["name"] = name,
                    ["portrait"] = Address + "tts/portrait/" + id + ".png",
                    ["profile"] = new JObject { ["auditionUrl"] = Address + "tts/audition/" + id + ".wav", ["auditionText"] = name }
                });
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                var path = ctx.Request.Url.AbsolutePath.Trim('/');
                var token = ctx.Request.Headers["X-Evravel-Token"];
                string uid = null;
                lock (gate) { if (token != null) tokens.TryGetValue(token, out uid); }

                if (path.StartsWith("tts/audio/"))
                {
                    Job job;
                    lock (gate) { jobs.TryGetValue(Path.GetFileNameWithoutExtension(path), out job); }
                    if (job?.Wav == null) { Reply(ctx, 404, "NotFound", "no such audio", null); return; }
                    ctx.Response.ContentType = "audio/wav";
                    ctx.Response.OutputStream.Write(job.Wav, 0, job.Wav.Length);
                    ctx.Response.Close();
                    return;
                }
                switch (ctx.Request.HttpMethod + " " + path)
                {
                    case "POST tts/token":
                        IssueToken(ctx, (string)ReadBody(ctx)["uid"]);
                        return;
                    case "GET tts/services":
                        lock (gate) { Reply(ctx, 200, "OK", "", services.DeepClone()); }
                        return;
                    case "GET tts/speckers":
                        JArray list;
                        lock (gate) { groups.TryGetValue(ctx.Request.QueryString["service"] ?? "", out list); }
                        if (list == null) Reply(ctx, 404, "NotFound", "unknown service", null);
                        else Reply(ctx, 200, "OK", "", list);
                        return;
                }
                if (uid == null) { Reply(ctx, 401, "InvalidToken", "token missing or unknown", null); return; }
                switch (ctx.Request.HttpMethod + " " + path)
                {
                    case "POST tts/task":
                        CreateTask(ctx, uid, ReadBody(ctx));
                        return;
                    case "GET tts/task":
                        QueryTask(ctx, uid, ctx.Request.QueryString["taskId"]);
                        return;
                    case "GET tts/usage":
                        lock (gate) { Reply(ctx, 200, "OK", "", new JObject { ["totalWord"] = quota[uid], ["usesWord"] = used[uid] }); }
                        return;
                }
                Reply(ctx, 404, "NotFound", "no such call", null);
            }
            catch (Exception e)
            {
                try { Reply(ctx, 500, "ServerError", e.Message, null); } catch (Exception) { }
            }
        }

        private void IssueToken(HttpListenerContext ctx, string uid)
        {
            lock (gate)
            {
                if (uid == null || !quota.ContainsKey(uid))
                {
                    Reply(ctx, 403, "Forbidden", "unknown user", null);
                    return;
                }
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = uid;
                Reply(ctx, 200, "OK", "", new JObject { ["token"] = token });
            }
        }

        private void CreateTask(HttpListenerContext ctx, string uid, JObject conf)
        {
            var text = (string)conf["text"] ?? "";
            var voice = (string)conf["voice"];
            var format = conf["format"];
            bool voiceKnown;
            lock (gate)
            {
                voiceKnown = groups.TryGetValue((string)conf["service"] ?? "", out var list)
                    && list.SelectMany(g => g["speckers"]).Any(s => (string)s["id"] == voice);
            }
            if (text.Length == 0 || !voiceKnown)
            {
                Reply(ctx, 400, "InvalidParameter", "text empty or voice unknown", null);
                return;
            }
            if (!(format.Type == JTokenType.Integer && (int)format == 0) && (string)format != "wav")
            {
                Reply(ctx, 400, "UnsupportedFormat", "only wav is made", null);
                return;
            }
            var job = new Job { Owner = uid };
            string id = Guid.NewGuid().ToString("N");
            lock (gate)
            {
                if (used[uid] + text.Length > quota[uid])
                {
                    Reply(ctx, 403, "InsufficientBalance", "not enough words left", null);
                    return;
                }
                used[uid] += text.Length;
                jobs[id] = job;
            }
            int volume = (int?)conf["volume"] ?? 50;
            int rate = (int?)conf["speechRate"] ?? 0;
            ThreadPool.QueueUserWorkItem(_ => job.Wav = Synthesize(text.Length, volume, rate));
            Reply(ctx, 200, "OK", "", new JObject { ["taskId"] = id, ["status"] = "Running" });
        }

        private void QueryTask(HttpListenerContext ctx, string uid, string id)
        {
            Job job;
            lock (gate) { jobs.TryGetValue(id ?? "", out job); }
            if (job == null || job.Owner != uid)
            {
                Reply(ctx, 404, "NotFound", "no such task", null);
                return;
            }
            bool done = job.Wav != null;
            Reply(ctx, 200, "OK", "", new JObject
            {
                ["taskId"] = id,
                ["status"] = done ? "Completed" : "Running",
                ["audioUrl"] = done ? Address + "tts/audio/" + id + ".wav" : null
            });
        }

        /// <summary>
        /// Speech rate -500..500 maps to 0.5x..2x; the tone's loudness follows the volume 1..100.
        /// </summary>
        private static byte[] Synthesize(int chars, int volume, int rate)
        {
            double speed = rate >= 0 ? 1 + rate / 500.0 : 1 + rate / 1000.0;
            int samples = (int)Math.Round(chars * SecondsPerChar / speed * SampleRate);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(SampleRate); w.Write(SampleRate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
            double amp = 32767 * 0.5 * volume / 100.0;
            // Every sample comes from one fixed 220 Hz sine wave, so the WAV holds no speech of
            // the text, as a text-to-speech service's audio would. Only the file's length (from
            // the character count and speech rate) and its loudness (from the volume) follow the
            // request.
            for (int i = 0; i < samples; i++)
            {
                w.Write((short)(amp * Math.Sin(2 * Math.PI * 220 * i / SampleRate)));
            }
            w.Flush();
            return ms.ToArray();
        }

        private static JObject ReadBody(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }

        private static void Reply(HttpListenerContext ctx, int status, string code, string msg, JToken data)
        {
            var bytes = Encoding.UTF8.GetBytes(new JObject { ["code"] = code, ["msg"] = msg, ["data"] = data }.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
