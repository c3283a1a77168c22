/*
 * Runs the update check and the downloader against a local ResourceStandIn server. CheckUpgrade
 * reads update/version.txt under VersionInfo's static root, which the first test replaces and
 * afterwards restores. Its callback gets a VersionDetail built from that file, or the running
 * version when the answer cannot be read. UpdateCheckWindow opens itself when the server offers
 * another version and keeps the installer's address. The tests add a DownloadHelper component
 * before downloading and check that it calls back once per request.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

[Collection("UnityEngine loop")]
public class UpdateCheckTests
{
    [Fact]
    public void TheUpdateCheckReadsTheLatestVersionAndAMalformedAnswerReportsTheRunningOne()
    {
        // The first line of version.txt carries the version and the force flag, and each later
        // line is one listed change.
        var server = new ResourceStandIn("update/version.txt=9.1.0.0 force\nfaster export\n");
        var oldRoot = UiKit.Get(typeof(VersionInfo), "root");
        // the address as VISION_UPDATE_SERVER makes it when VersionInfo is first used
        UiKit.Set(typeof(VersionInfo), "root", ServerAddress.Update("http://files.vision.example/vision3d/upgrade/"));
        var go = new GameObject("downloads");
        go.AddComponent<DownloadHelper>();
        try
        {
            VersionInfo.VersionDetail found = null;
            VersionInfo.CheckUpgrade(d => found = d, null);
            // The check finishes over several frames, so the loop is pumped until the callback has
            // run.
            UiKit.RunUntil(() => found != null);
            Assert.Equal(9, found.version.Version);
            Assert.True(found.forceUpdate);
            Assert.Equal(new[] { "faster export" }, found.Updates);

            found = null;
            server.Put("update/version.txt", "busy");
            VersionInfo.CheckUpgrade(d => found = d, null);
            UiKit.RunUntil(() => found != null);
            // An answer that is not a version falls back to the running version, the very same
            // object, with no forced update.
            Assert.Same(VisionApp.Version, found.version);
            Assert.False(found.forceUpdate);
        }
        finally
        {
            // Object.Destroy takes effect at the end of a frame, so one frame runs before the root
            // is restored.
            Object.Destroy(go);
            EngineLoop.RunFrame();
            UiKit.Set(typeof(VersionInfo), "root", oldRoot);
            server.Dispose();
        }
    }

    [Fact]
    public void TheUpdateWindowOpensForAnotherVersionWithTheServersInstallerToDownload()
    {
        using (var server = new ResourceStandIn("update/version.txt=9.1.0.0", "update/vision-setup.exe=installer"))
        {
            var go = new GameObject("upgrade", typeof(RectTransform));
            go.SetActive(false);
            var window = go.AddComponent<UpdateCheckWindow>();
            UiKit.Set(window, "browser", UiKit.Add<Browser>("browser", go));
            foreach (var button in new[] { "updateButton", "cancelButton" }) UiKit.Set(window, button, UiKit.Add<Button>(button, go));
            UiKit.Set(window, "downloadPanel", UiKit.Add<UpdateDownloadWindow>("download", go));
            try
            {
                UiKit.Call(window, "CheckUpdates");
                UiKit.RunUntil(() => go.activeSelf);
                Assert.Equal(server.Address + "files/update/vision-setup.exe", UiKit.Get(window, "packageFile"));
            }
            finally
            {
                // isCheckUpdate is static, so it is cleared here for the tests that follow.
                UiKit.Set(typeof(UpdateCheckWindow), "isCheckUpdate", false);
                Object.DestroyImmediate(go);
            }
        }
    }

    [Fact]
    public void MissingDownloadsCallBackOnceEachAndALaterDownloadStillArrives()
    {
        var go = new GameObject("downloads");
        go.AddComponent<DownloadHelper>();
        try
        {
            using (var server = new ResourceStandIn("ok.bin=hello"))
            {
                int missed = 0;
                byte[] ok = null;
                // as many misses as the helper has workers
                for (int i = 0; i < 6; i++) DownloadHelper.DownloadDataAsync(server.Address + "files/missing" + i, d => missed++);
                DownloadHelper.DownloadDataAsync(server.Address + "files/ok.bin", d => ok = d);
                UiKit.RunUntil(() => ok != null && missed >= 6);
                // Ten extra frames give any duplicate callback time to show up before the counts
                // are checked.
                for (int i = 0; i < 10; i++) EngineLoop.RunFrame();

                // The good download still arrives even though six misses were queued ahead of it.
                Assert.Equal("hello", ok == null ? null : Encoding.UTF8.GetString(ok));
                Assert.Equal(6, missed);
            }
        }
        finally
        {
            Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }
}
