/*
 * Writes a bundle file and a PNG thumbnail beside it to the temp folder, and registers a bundle
 * holding a scene object and a JSON config under the file's path through AssetBundle.Put. It then
 * checks that ResourceContentSceneLocalPureAB loads the scene object deactivated together with the
 * parsed config. Finally it checks how the thumbnail is sized on a RawImage tile for a wide and a
 * tall picture, and the finally block removes the files and objects.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SceneBundleTests
{
    [Fact]
    public void ASceneBundleLoadsItsSceneHiddenWithItsConfigAndItsThumbnailFitsTheTile()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ab");
        // The file only has to exist on disk; the bundle content comes from the one registered for
        // the same path.
        File.WriteAllBytes(file, new byte[] { 1 });
        var wide = new Texture2D(256, 100);
        File.WriteAllBytes(file + ".png", wide.EncodeToPNG());
        var scene = new GameObject("古镇");
        AssetBundle.Put(file, AssetBundle.Create("town").Add("古镇", scene).Add("config", new TextAsset("{\"scene\":\"town\",\"environment\":{\"haloStrength\":0.5}}") { name = "config" }));
        var tile = UiKit.Add<RawImage>("thumbnail");
        try
        {
            // A path with no file behind it gives null rather than a content object.
            Assert.Null(ResourceContentSceneLocalPureAB.CreateFromFile(file + ".missing"));
            var content = ResourceContentSceneLocalPureAB.CreateFromFile(file);
            UiKit.Call(content, "Load");
            Assert.Same(scene, content.Scene);
            Assert.False(scene.activeSelf);
            Assert.Equal("town", content.Config.scene);
            Assert.Equal(0.5f, content.Config.environment.haloStrength);

            // a wide picture fills the 128 px width, a tall one the 75 px height
            UiKit.Call(content, "TryGetTexture", tile);
            // The 256 by 100 picture is scaled to the 128 width, so its height becomes 100 × 128 /
            // 256 = 50.
            Assert.Equal(new Vector2(128, 50), tile.rectTransform.sizeDelta);
            var tall = ResourceContentSceneLocalPureAB.CreateFromFile(file);
            // The thumbnail file is replaced with a 50 by 100 picture before TryGetTexture is
            // called on the second content object.
            File.WriteAllBytes(file + ".png", new Texture2D(50, 100).EncodeToPNG());
            UiKit.Call(tall, "TryGetTexture", tile);
            // The tall picture is fitted to the 75 height, so its width becomes 50 × 75 / 100 =
            // 37.5.
            Assert.Equal(new Vector2(37.5f, 75), tile.rectTransform.sizeDelta);
        }
        finally
        {
            Object.DestroyImmediate(scene);
            Object.DestroyImmediate(tile.gameObject);
            File.Delete(file);
            File.Delete(file + ".png");
        }
    }
}
