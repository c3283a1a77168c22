/*
 * Checks bundle loading against files placed under a Download folder in a fresh temporary working
 * directory. VisionBundle must load a bundle together with its dependence and report one that is
 * missing. BundleManager must skip a bundle that has no manifest, share one dependence between two
 * simultaneous requests and load the rest. Each test pairs the bundles it creates with file bytes
 * or paths through AssetBundle.Put, so the bundle handed back can be checked by reference, and
 * unloads them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class BundleJoinsTests
{
    // The bundles are downloaded files under Download/, in a working folder of the test's own.
    static void InDownloads(Action<string> run)
    {
        string cwd = Environment.CurrentDirectory;
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bundles_" + Path.GetRandomFileName())).FullName;
        Directory.CreateDirectory(Path.Combine(dir, "Download"));
        // The working directory is process-wide, so the callback finds Download/ under its own
        // folder; the old directory is put back before the folder is deleted.
        Environment.CurrentDirectory = dir;
        try { run(Path.Combine(dir, "Download")); }
        finally
        {
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void VisionBundleLoadsItsDependenceAndItselfAndReportsAMissingOne()
    {
        InDownloads(download =>
        {
            byte[] depBytes = { 24, 1 }, mainBytes = { 24, 2 };
            var main = AssetBundle.Create("j24-main");
            var dep = AssetBundle.Create("j24-dep").Add("marker", new TextAsset("dep"));
            AssetBundle.Put(mainBytes, main);
            AssetBundle.Put(depBytes, dep);
            File.WriteAllBytes(Path.Combine(download, "j24-dep"), depBytes);
            File.WriteAllBytes(Path.Combine(download, "j24-main"), mainBytes);
            AssetBundle loaded = null;
            var errors = new List<string>();
            try
            {
                new VisionBundle("j24-main", "j24-dep").AsyncLoadBundle(b => loaded = b, new LogHandle { ErrorHandle = errors.Add });
                EngineLoop.RunUntil(() => loaded != null || errors.Count > 0, 100);
                Assert.Empty(errors);
                Assert.Same(main, loaded);
                Assert.NotEmpty(dep.LoadAllAssets());

                // This callback would clear loaded; the later NotNull shows that the missing
                // dependence ends the load without calling it.
                new VisionBundle("j24-main", "j24-nowhere").AsyncLoadBundle(b => loaded = null, new LogHandle { ErrorHandle = errors.Add });
                EngineLoop.RunUntil(() => errors.Count > 0, 100);
                Assert.Contains("j24-nowhere", Assert.Single(errors));
                Assert.NotNull(loaded);
            }
            finally
            {
                main.Unload(false);
                dep.Unload(false);
            }
        });
    }

    [Fact]
    public void ABundleWithoutAManifestIsReportedAndSkippedAndTheOthersLoadAndADependenceAskedForTwiceAtOnceKeepsItsBundle()
    {
        InDownloads(download =>
        {
            var main = AssetBundle.Create("j24a");
            var dep = AssetBundle.Create("j24x-dependence");
            foreach (var name in new[] { "j24a", "j24b", "j24x-dependence" })
                File.WriteAllBytes(Path.Combine(download, name), new byte[] { 24 });
            // Only two of the three files get a bundle, and only j24a gets a manifest, so j24b has
            // a file but nothing describing it.
            AssetBundle.Put(Path.Combine(download, "j24a"), main);
            AssetBundle.Put(Path.Combine(download, "j24x-dependence"), dep);
            var errors = new List<string>();
            try
            {
                var manager = new BundleManager(new Dictionary<string, Manifest>
                {
                    { "j24a", new Manifest { Dependencies = new[] { "j24x-dependence" } } }
                }, errors.Add);
                // The constructor reports j24b at once, before any load is asked for.
                Assert.Equal(new[] { "not found j24b" }, errors);
                int answers = 0;
                manager.AsyncEnableDependende("j24x-dependence", (ok, _) => answers++);
                manager.AsyncEnableDependende("j24x-dependence", (ok, _) => answers++);
                EngineLoop.RunUntil(() => answers == 2, 100);
                // Two requests in flight for the same dependence both answer, yet a single entry
                // holds its bundle.
                Assert.Same(dep, manager.dependences.Single().bundle);
                Assert.Same(main, manager.LoadBundleByName("j24a"));
                Assert.True(manager.CheckBundleDependence("j24x-dependence"));
            }
            finally
            {
                main.Unload(false);
                dep.Unload(false);
            }
        });
    }
}
