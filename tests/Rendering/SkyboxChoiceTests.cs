/*
 * Checks that choosing a skybox material makes it RenderSettings.skybox and puts it on each camera
 * that clears to skybox through a Skybox component, while a solid-colour camera gets none. It also
 * checks that the choice is saved to sky.json in the work cache, where a fresh SkyboxConf reads it
 * back. The second test checks that asking the cache for a sky file that does not exist creates
 * one. The global skybox is restored and both cameras are destroyed in finally, so later tests in
 * the collection see the old scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SkyboxChoiceTests
{
    [Fact]
    public void ChoosingASkyboxPaintsItOnSkyboxCamerasAndStoresTheChoiceInTheProjectsSkyFile()
    {
        var oldSky = RenderSettings.skybox;
        var sky = new GameObject("sky camera").AddComponent<Camera>();
        sky.clearFlags = CameraClearFlags.Skybox;
        var flat = new GameObject("flat camera").AddComponent<Camera>();
        flat.clearFlags = CameraClearFlags.SolidColor;
        using (var work = new TempWorkCache())
        {
            // The bundle only needs to exist with some content; the dependency expected later is
            // the name that CheckMD5NameForFile derives from this file.
            var bundle = Path.Combine(work.Dir, "night.bundle");
            File.WriteAllText(bundle, "night sky bundle");
            try
            {
                var material = new Material(Shader.Find("Skybox/6 Sided"));
                RemoteResourcePanelSkyboxClip.SetMaterial(material, bundle, "夜空", "night.png");
                Assert.Same(material, RenderSettings.skybox);
                Assert.Same(material, sky.GetComponent<Skybox>().material);
                Assert.Null(flat.GetComponent<Skybox>());

                // 另一次打开同一工程: sky.json 读回选择, 它只依赖那个包
                var read = new SkyboxConf();
                // A new SkyboxConf pointed at the cache root reads the file back: title, thumbnail
                // file, exactly one dependency, and a path under the root.
                read.parent = work.Cache.Root;
                read.ReadFile("sky.json");
                Assert.Equal("夜空", read.Title);
                Assert.Equal("night.png", read.thumbnailFile);
                Assert.Equal(new[] { ProjectSaver.CheckMD5NameForFile(bundle) }, read.ListDependence());
                Assert.Equal(Path.Combine(work.Cache.Root.Path, "sky.json"), read.Path);
            }
            finally
            {
                RenderSettings.skybox = oldSky;
                Object.DestroyImmediate(sky.gameObject);
                Object.DestroyImmediate(flat.gameObject);
            }
        }
    }

    [Fact]
    public void AProjectWithoutASkyFileGetsOneWithAnUnsetTitle()
    {
        using (var work = new TempWorkCache())
        {
            // GetOrCreate on a missing "day.sky.json" writes the file under the cache root. Name
            // is "day", the text holds the unset-title placeholder, and md5 stays null.
            var conf = work.Cache.GetOrCreate<SkyboxConf>("day.sky.json");
            Assert.Equal("day", conf.Name);
            var path = Path.Combine(work.Cache.Root.Path, "day.sky.json");
            Assert.Equal(path, conf.Path);
            Assert.Contains("unset_skybox_title", File.ReadAllText(path));
            Assert.Null(conf.md5);
        }
    }
}
