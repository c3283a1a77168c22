/*
 * GetLocalFileName builds the download target from the asset info in the clip's activeObject
 * field. The path is the Fonts folder under Storage.DocumentRoot, then the asset's name, then the
 * extension taken from its url; the url's own file name is not used.
 */
using System.IO;
using UnityEngine;
using Vision.Assets;
using Xunit;

[Collection("UnityEngine loop")]
public class RemoteFontFileTests
{
    [Fact]
    public void ADownloadableFontIsStoredUnderFontsByItsNameWithTheExtensionOfItsAddress()
    {
        var go = new GameObject("font clip", typeof(RectTransform));
        // The object is inactive before AddComponent, so the clip's Awake and OnEnable do not run
        // during the test.
        go.SetActive(false);
        var clip = go.AddComponent<RemoteFontAssetClip>();
        try
        {
            UiKit.Set(clip, "activeObject", new TelvarelAssetInfo { name = "思源黑体", url = "http://127.0.0.1:1/fonts/a1b2c3.otf" });
            Assert.Equal(Path.Combine(Storage.DocumentRoot, "Fonts", "思源黑体.otf"), clip.GetLocalFileName());
        }
        finally
        {
            Object.DestroyImmediate(go);
        }
    }
}
