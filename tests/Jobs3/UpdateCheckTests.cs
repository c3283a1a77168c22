using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class UpdateCheckTests
{
    [Fact]
    public void TheUpdateCheckReadsTheLatestVersionAndAMalformedAnswerReportsTheRunningOne()
    {
        var listener = new HttpListener();
        string address = LocalHttp.Listen(listener);
        var answers = new[] { "{\"version\":{\"Version\":9,\"Topic\":1,\"Fixed\":0,\"Patch\":0},\"forceUpdate\":true,\"Updates\":[\"faster export\"]}", "<html>busy</html>" };
        string asked = null;
        new Thread(() =>
        {
            foreach (var answer in answers)
            {
                var ctx = listener.GetContext();
                asked = ctx.Request.Url.AbsolutePath;
                var body = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
        var oldRoot = UiKit.Get(typeof(VersionInfo), "root");
        UiKit.Set(typeof(VersionInfo), "root", address);
        var go = new GameObject("downloads");
        go.AddComponent<DownloadHelper>();
        try
        {
            VersionInfo.VersionDetail found = null;
            VersionInfo.CheckUpgrade(d => found = d, null);
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return found != null; }, 1000));
            Assert.Equal("/latest-editor", asked);
            Assert.Equal(9, found.version.Version);
            Assert.True(found.forceUpdate);
            Assert.Equal(new[] { "faster export" }, found.Updates);

            found = null;
            VersionInfo.CheckUpgrade(d => found = d, null);
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return found != null; }, 1000));
            Assert.Same(VisionApp.Version, found.version);
            Assert.False(found.forceUpdate);
        }
        finally
        {
            Object.Destroy(go);
            EngineLoop.RunFrame();
            UiKit.Set(typeof(VersionInfo), "root", oldRoot);
            listener.Close();
        }
    }
}
