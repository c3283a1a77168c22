using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class BundleDependenceTests
{
    [Fact]
    public void ABundleLoadsItsDependenceFromTheDownloadFolderAndFailsWithoutIt()
    {
        byte[] depBytes = { 71, 1 }, mainBytes = { 71, 2 };
        var marker = new GameObject("ga-dep-asset");
        var dep = AssetBundle.Create("ga-dep").Add("marker", marker);
        var main = AssetBundle.Create("ga-main");
        AssetBundle.Put(depBytes, dep);
        AssetBundle.Put(mainBytes, main);
        string depFile = Path.Combine("Download", "ga-dep");
        Directory.CreateDirectory("Download");
        File.WriteAllBytes(depFile, depBytes);
        try
        {
            var ok = new ISQableAssets("main", _ => mainBytes) { Manifest = new Manifest { Dependencies = new[] { "ga-dep" } } };
            var missing = new ISQableAssets("other", _ => mainBytes) { Manifest = new Manifest { Dependencies = new[] { "ga-nowhere" } } };
            bool? missingLoaded = null;

            Assert.Same(main, ok.GetBundle());
            Assert.Contains(marker, dep.LoadAllAssets());
            missing.AsyncLoadBundle((loaded, bundle) => missingLoaded = loaded);
            EngineLoop.RunUntil(() => missingLoaded != null, 100);
            Assert.False(missingLoaded);
        }
        finally
        {
            File.Delete(depFile);
            main.Unload(false);
            dep.Unload(false);
            Object.DestroyImmediate(marker);
        }
    }
}
