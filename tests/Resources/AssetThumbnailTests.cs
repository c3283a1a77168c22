/*
 * Checks that thumbnail data set on an AssetInfo is kept for that instance alone, even when two
 * instances share the same object and bundle names. It also checks that AsyncLoadTextureData and
 * the Texture2D conversion both serve the thumbnail although the named bundle does not exist.
 * ClearThumbnailReference in finally drops the kept thumbnails so later tests start clean.
 */
using UnityEngine;
using Vision.Assets;
using Xunit;

[Collection("UnityEngine loop")]
public class AssetThumbnailTests
{
    [Fact]
    public void AThumbnailGivenToAnAssetIsKeptForItAloneAndServedWithoutTheDatabase()
    {
        var chair = new AssetInfo { ObjectName = "chair", BundleFileName = "no such bundle" };
        var twin = new AssetInfo { ObjectName = "chair", BundleFileName = "no such bundle" };
        try
        {
            chair.SetThumbnailData(new Texture2D(4, 2).EncodeToPNG());
            twin.SetThumbnailData(new Texture2D(1, 3).EncodeToPNG());
            Texture2D loaded = null;
            chair.AsyncLoadTextureData(t => loaded = t);
            // At most five frames are run while waiting for the callback.
            for (int i = 0; i < 5 && loaded == null; i++) EngineLoop.RunFrame(0.02f);
            Assert.Equal((4, 2), (loaded.width, loaded.height));
            // The callback's texture is the same object the cast returns, not a second decode.
            Assert.Same(loaded, (Texture2D)chair);
            Assert.Equal(3, ((Texture2D)twin).height);
            // New data replaces the kept thumbnail, so the width becomes 8; available stays false.
            chair.SetThumbnailData(new Texture2D(8, 8).EncodeToPNG());
            Assert.Equal(8, ((Texture2D)chair).width);
            Assert.False(chair.available);
        }
        finally { AssetInfo.ClearThumbnailReference(); }
    }
}
