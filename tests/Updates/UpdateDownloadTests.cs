/*
 * Downloads an installer through UpdateDownloadWindow from a ResourceStandIn server into
 * Storage.DocumentRoot as am3d_update.exe, watching the title, progress slider and cancel button.
 * An older file is written there first, so a final length equal to the body shows that it was
 * replaced. The loop pumps frames with short sleeps until the file holds all 300000 bytes or 500
 * tries have passed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class UpdateDownloadTests
{
    [Fact]
    public void TheUpdaterSavesTheInstallerInTheDocumentFolderShowingProgressAndCancelStopsIt()
    {
        var body = new string('x', 300000);
        var saved = Path.Combine(Storage.DocumentRoot, "am3d_update.exe");
        var window = UiKit.Add<UpdateDownloadWindow>("update");
        var (title, progress, cancel) = (UiKit.Add<Text>("title", window.gameObject), UiKit.Add<Slider>("progress", window.gameObject), UiKit.Add<Button>("cancel", window.gameObject));
        title.text = "下载更新";
        foreach (var (field, value) in new (string, object)[] { ("title", title), ("progress", progress), ("cancel", cancel) }) UiKit.Set(window, field, value);
        using (var server = new ResourceStandIn("update/version.txt=9.1.0.0", "update/am3d.exe=" + body))
        {
            try
            {
                EngineLoop.RunFrame(0.01f);
                File.WriteAllText(saved, "old");
                window.BeginDownload(server.Address + "files/update/am3d.exe");
                for (int i = 0; i < 500 && !(File.Exists(saved) && new FileInfo(saved).Length == body.Length); i++)
                {
                    System.Threading.Thread.Sleep(5);
                    EngineLoop.RunFrame(0.001f);
                }
                Assert.Equal(body.Length, new FileInfo(saved).Length);
                Assert.Matches(@"^下载更新 \[.*\] \d+ Mb$", title.text);
                // GetDisplayString shows whole megabytes: 3 × 1024 × 1024 + 5 bytes reads as 3 Mb,
                // with the extra bytes dropped.
                Assert.Equal("3 Mb", UiKit.Call(window, "GetDisplayString", (ulong)(3 * 1024 * 1024 + 5)));

                cancel.onClick.Invoke();
                // Cancel hides the window and sets progress back to 0.
                Assert.Equal((false, 0f), (window.gameObject.activeSelf, progress.value));
            }
            finally
            {
                Object.DestroyImmediate(window.gameObject);
                // The saved file is removed so the next run starts without it.
                File.Delete(saved);
            }
        }
    }
}
