using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class UpdateDownloadTests
    {
        [Fact]
        public void TheUpdaterSavesTheInstallerInTheDocumentFolderShowingProgressAndCancelStopsIt()
        {
            var body = new string('x', 300000);
            var saved = Path.Combine(Storage.DocumentRoot, "am3d_update.exe");
            var window = UiKit.Add<UpdateDownloadWindow>("update");
            var title = UiKit.Add<Text>("title", window.gameObject);
            title.text = "下载更新";
            var progress = UiKit.Add<Slider>("progress", window.gameObject);
            var cancel = UiKit.Add<Button>("cancel", window.gameObject);
            UiKit.Set(window, "title", title);
            UiKit.Set(window, "progress", progress);
            UiKit.Set(window, "cancel", cancel);
            using (var server = new LocalHttp())
            {
                server.Route("/am3d.exe", 200, body);
                try
                {
                    EngineLoop.RunFrame(0.01f);
                    File.WriteAllText(saved, "old");
                    window.BeginDownload(server.Address + "am3d.exe");
                    for (int i = 0; i < 500 && !(File.Exists(saved) && new FileInfo(saved).Length == body.Length); i++)
                    {
                        System.Threading.Thread.Sleep(5);
                        EngineLoop.RunFrame(0.001f);
                    }
                    Assert.Equal(body.Length, new FileInfo(saved).Length);
                    Assert.StartsWith("下载更新 [", title.text);
                    Assert.EndsWith(" Mb", title.text);
                    Assert.Equal("3 Mb", Jobs0Kit.Call(window, "GetDisplayString", (ulong)(3 * 1024 * 1024 + 5)));

                    cancel.onClick.Invoke();
                    Assert.False(window.gameObject.activeSelf);
                    Assert.Equal(0f, progress.value);
                }
                finally
                {
                    Object.DestroyImmediate(window.gameObject);
                    File.Delete(saved);
                }
            }
        }
    }
}
