using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("UnityEngine loop")]
public class RemoteFileDownloadTests : IDisposable
{
    readonly LocalHttp server = new LocalHttp();
    readonly string md5 = Guid.NewGuid().ToString("N");
    string Local => Storage.DocumentRoot + "/Download/Models/" + md5;
    string Temp => DownloadHandlerTelvarelFile.etagToStoredFile(md5);

    public RemoteFileDownloadTests() { EditorAssets.Put(); }

    public void Dispose()
    {
        server.Dispose();
        File.Delete(Local);
        File.Delete(Temp);
    }

    [Fact]
    public void ClickingAnAssetThatIsNotHereDownloadsItOnceAndThenItIsReady()
    {
        server.Route("/files/chair.bin", 200, "chair model bytes", "ETag: \"" + md5 + "\"");
        var clip = UiKit.Add<EvravelAssetPanelClip>("clip");
        EngineLoop.RunFrame();
        clip.SetItem(new TelvarelAssetInfo { name = "chair", url = server.Address + "files/chair.bin", md5 = md5, size = 17 });
        var checker = clip.GetComponent<RemoteResourceLocalFileLoadableChecker>();
        var seen = new List<RemoteAssetStatus>();
        checker.onStateStatusChanged.AddListener(seen.Add);
        Assert.Equal(RemoteAssetStatus.NotDownloaded, checker.Status);
        var click = clip.GetComponents<Component>().OfType<IPointerClickHandler>().First();
        try
        {
            click.OnPointerClick(UiKit.Pointer());
            UiKit.RunUntil(() => checker.Status == RemoteAssetStatus.Ready);

            Assert.Equal(new[] { RemoteAssetStatus.Downloading, RemoteAssetStatus.Ready }, seen.ToArray());
            Assert.Equal("chair model bytes", File.ReadAllText(Local));
            // once here, a click finds it ready and asks the server nothing
            click.OnPointerClick(UiKit.Pointer());
            Assert.True(checker.CheckAssetStatusAndGetReadyLocalFile());
            Assert.Single(server.Requested);
        }
        finally
        {
            UnityEngine.Object.Destroy(clip.gameObject);
        }
    }
}
