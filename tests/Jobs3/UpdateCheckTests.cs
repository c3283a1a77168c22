using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class UpdateCheckTests
{
    [Fact]
    public void TheUpdateCheckReadsTheLatestVersionAndAMalformedAnswerReportsTheRunningOne()
    {
        var server = new LocalHttp();
        server.Route("/latest-editor", 200, "{\"version\":{\"Version\":9,\"Topic\":1,\"Fixed\":0,\"Patch\":0},\"forceUpdate\":true,\"Updates\":[\"faster export\"]}");
        var oldRoot = UiKit.Get(typeof(VersionInfo), "root");
        UiKit.Set(typeof(VersionInfo), "root", server.Address);
        var go = new GameObject("downloads");
        go.AddComponent<DownloadHelper>();
        try
        {
            VersionInfo.VersionDetail found = null;
            VersionInfo.CheckUpgrade(d => found = d, null);
            UiKit.RunUntil(() => found != null);
            Assert.Equal(new[] { "/latest-editor" }, server.Requested);
            Assert.Equal(9, found.version.Version);
            Assert.True(found.forceUpdate);
            Assert.Equal(new[] { "faster export" }, found.Updates);

            found = null;
            server.Route("/latest-editor", 200, "<html>busy</html>");
            VersionInfo.CheckUpgrade(d => found = d, null);
            UiKit.RunUntil(() => found != null);
            Assert.Same(VisionApp.Version, found.version);
            Assert.False(found.forceUpdate);
        }
        finally
        {
            Object.Destroy(go);
            EngineLoop.RunFrame();
            UiKit.Set(typeof(VersionInfo), "root", oldRoot);
            server.Dispose();
        }
    }
}
