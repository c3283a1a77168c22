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
    readonly ResourceStandIn server = new ResourceStandIn("fsv.model/家具/chair.bin=" + Guid.NewGuid());
    string Chair => server.Folder + "/fsv.model/家具/chair.bin";
    readonly string md5;
    string Local => Storage.DocumentRoot + "/Download/Models/" + md5;
    string Temp => DownloadHandlerTelvarelFile.etagToStoredFile(md5);

    public RemoteFileDownloadTests()
    {
        EditorAssets.Put();
        // Lower-case two-digit hex per byte, so a byte 0x0a becomes 0a; the stored file names use
        // this form.
        md5 = string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(Chair)).Select(b => b.ToString("x2")));
    }

    public void Dispose()
    {
        server.Dispose();
        File.Delete(Local);
        File.Delete(Temp);
    }

    [Fact]
    public void ClickingAnAssetThatIsNotHereDownloadsItOnceAndThenItIsReady()
    {
        string text = File.ReadAllText(Chair);
        var clip = UiKit.Add<EvravelAssetPanelClip>("clip");
        EngineLoop.RunFrame();
        clip.SetItem(new TelvarelAssetInfo { name = "chair", url = server.Address + "files/fsv.model/家具/chair.bin", md5 = md5, size = text.Length });
        var checker = clip.GetComponent<RemoteResourceLocalFileLoadableChecker>();
        var seen = new List<RemoteAssetStatus>();
        checker.onStateStatusChanged.AddListener(seen.Add);
        Assert.Equal(RemoteAssetStatus.NotDownloaded, checker.Status);
        // The click handler is found by its interface, whichever component on the clip provides
        // it.
        var click = clip.GetComponents<Component>().OfType<IPointerClickHandler>().First();
        try
        {
            click.OnPointerClick(UiKit.Pointer());
            UiKit.RunUntil(() => checker.Status == RemoteAssetStatus.Ready);

            Assert.Equal(new[] { RemoteAssetStatus.Downloading, RemoteAssetStatus.Ready }, seen.ToArray());
            Assert.Equal(text, File.ReadAllText(Local));
            // once here, a click finds it ready without the server
            server.Dispose();
            click.OnPointerClick(UiKit.Pointer());
            Assert.True(checker.CheckAssetStatusAndGetReadyLocalFile());
        }
        finally
        {
            UnityEngine.Object.Destroy(clip.gameObject);
        }
    }
}
