/*
 * Tests ISQableAssets against bundles registered in the test itself. AssetBundle.Create builds a
 * bundle, Put ties it to a byte array, and a load resolves the bytes the ISQableAssets reader
 * returns. Each name in Manifest.Dependencies is loaded from the Download folder; a missing one
 * makes AsyncLoadBundle report false. Loading a bundle again hands back the one already loaded,
 * and a reader that throws gives false with a null bundle.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class BundleDependenceTests
{
    [Fact]
    public void ABundleLoadsItsDependenceFromTheDownloadFolderAndFailsWithoutIt()
    {
        // Each bundle gets its own byte array, so each is found by its own bytes.
        byte[] depBytes = { 71, 1 }, mainBytes = { 71, 2 };
        var marker = new GameObject("ga-dep-asset");
        var dep = AssetBundle.Create("ga-dep").Add("marker", marker);
        var main = AssetBundle.Create("ga-main");
        AssetBundle.Put(depBytes, dep);
        AssetBundle.Put(mainBytes, main);
        string depFile = Path.Combine("Download", "ga-dep");
        // The relative path puts the folder under the current working directory.
        Directory.CreateDirectory("Download");
        File.WriteAllBytes(depFile, depBytes);
        try
        {
            var ok = new ISQableAssets("main", _ => mainBytes) { Manifest = new Manifest { Dependencies = new[] { "ga-dep" } } };
            var missing = new ISQableAssets("other", _ => mainBytes) { Manifest = new Manifest { Dependencies = new[] { "ga-nowhere" } } };
            bool? missingLoaded = null;

            Assert.Same(main, ok.GetBundle());
            // The dependence bundle was loaded on the way to the main one, so its marker asset is
            // reachable.
            Assert.Contains(marker, dep.LoadAllAssets());
            missing.AsyncLoadBundle((loaded, bundle) => missingLoaded = loaded);
            // Runs the engine loop until the async callback has fired.
            EngineLoop.RunUntil(() => missingLoaded != null, 100);
            Assert.False(missingLoaded);
        }
        finally
        {
            File.Delete(depFile);
            // Unload(false) keeps loaded objects, so the marker is destroyed separately below.
            main.Unload(false);
            dep.Unload(false);
            Object.DestroyImmediate(marker);
        }
    }

    [Fact]
    public void LoadingABundleAgainGivesTheOneLoadedAndAnUnreadableOneGivesNothing()
    {
        byte[] bytes = { 71, 3 };
        var main = AssetBundle.Create("ga-again");
        AssetBundle.Put(bytes, main);
        try
        {
            var loadedBefore = new ISQableAssets("again", _ => bytes) { Manifest = new Manifest { Dependencies = new string[0] } };
            // This reader throws instead of returning bytes.
            var unreadable = new ISQableAssets("unreadable", _ => throw new IOException("unreadable")) { Manifest = new Manifest { Dependencies = new string[0] } };
            (bool, AssetBundle)? again = null, failed = null;

            // The synchronous GetBundle loads the bundle first, so the async load that follows
            // finds it already loaded.
            Assert.Same(main, loadedBefore.GetBundle());
            loadedBefore.AsyncLoadBundle((loaded, bundle) => again = (loaded, bundle));
            unreadable.AsyncLoadBundle((loaded, bundle) => failed = (loaded, bundle));
            UiKit.RunUntil(() => again != null && failed != null);
            Assert.Equal((true, main), again);
            Assert.Equal((false, null), failed);
        }
        finally
        {
            main.Unload(false);
        }
    }
}
