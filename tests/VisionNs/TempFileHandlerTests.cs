/*
 * Feeds temp files to three handlers and checks what each registers in the shared VisionApp
 * tables. Images are stored under the name without extension, manifests under the name minus only
 * its last extension, and bundles under the name stored inside the bundle.
 */
using System.IO;
using UnityEngine;
using Vision.Manager.TempFileSys;
using Xunit;

[Collection("UnityEngine loop")]
public class TempFileHandlerTests
{
    static string TempFile(string name, byte[] data)
    {
        // Every call gets its own random folder, so file names may repeat across calls.
        var dir = Path.Combine(Path.GetTempPath(), "vns-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, name);
        File.WriteAllBytes(file, data);
        return file;
    }

    [Fact]
    public void AnImageTempFileIsAddedUnderItsNameWithoutExtension()
    {
        var png = new Texture2D(3, 2).EncodeToPNG();
        var handler = new ImageDataStreamHandler();

        Assert.False(VisionApp.assets.ExistImage("vns-logo"));
        handler.Handle("vns-logo.png", new TempItem(TempFile("vns-logo.png", png)));

        Assert.True(VisionApp.assets.ExistImage("vns-logo"));
    }

    [Fact]
    public void AManifestIsRegisteredOnceUnderItsNameLessItsLastExtensionAndABrokenOneIsNot()
    {
        var handler = new BundleManifestStreamHandler();

        handler.Handle("vns-chars.bundle.mf", new TempItem(TempFile("a.mf", System.Text.Encoding.UTF8.GetBytes("{\"CRC\":42}"))));
        handler.Handle("vns-chars.bundle.mf", new TempItem(TempFile("c.mf", System.Text.Encoding.UTF8.GetBytes("{\"CRC\":7}"))));
        handler.Handle("vns-broken.mf", new TempItem(TempFile("b.mf", System.Text.Encoding.UTF8.GetBytes("{not json"))));

        // only the last extension goes, and the first manifest of a name stays
        Assert.Equal(42, VisionApp.BundlesManifest["vns-chars.bundle"].CRC);
        // A file that fails to parse as JSON adds no entry.
        Assert.False(VisionApp.BundlesManifest.ContainsKey("vns-broken"));
    }

    [Fact]
    public void ABundleTempFileIsRegisteredUnderTheBundlesOwnName()
    {
        var hero = new GameObject("hero");
        var file = TempFile("vns-bundle", new byte[] { 1 });
        AssetBundle.Put(file, AssetBundle.Create("vns-actors").Add("hero", hero));

        // The handler is given the file name vns-bundle, yet the prefab is found under vns-actors,
        // the bundle's own name.
        new Unity3DFileHandler().Handle("vns-bundle", new TempItem(file));

        Assert.Same(hero, VisionApp.LoadPrefab("vns-actors", "hero"));
        Assert.False(VisionApp.assets.ObjectAvailable("vns-actors", "villain"));
        // An unknown object in a known bundle reads as unavailable, while an unknown bundle
        // throws.
        Assert.Throws<ManagedBundleNotExistException>(() => VisionApp.LoadPrefab("vns-unknown", "hero"));
        Object.DestroyImmediate(hero);
    }
}
