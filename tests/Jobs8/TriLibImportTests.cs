using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kit = Jobs5.Kit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class TriLibImportTests
    {
        [Fact]
        public void AModelIsReadOnceKeptAsAHiddenPrefabAndEachImportGetsAnActiveCopy()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            var prefabs = (System.Collections.Generic.Dictionary<string, GameObject>)UiKit.Get(typeof(Vision.MovieDirector.Editor.Importer), "loadedPrefabs");
            var bar = UiKit.Add<VisionProgressBar>("progress");
            foreach (var f in new[] { "title", "message" }) Kit.Put<Text>(bar, f);
            Kit.Put<Slider>(bar, "progress");
            Kit.Put<Button>(bar, "cancel");
            GameObject first = null, second = null, silent = null;
            try
            {
                new VisionImportorTrilib().ImportFile(file, o => first = o, "chair", "obj");
                new VisionImportorTrilib().ImportFile(file, o => second = o, "chair", "obj");
                var prefab = prefabs[file];
                Assert.False(prefab.activeSelf);
                Assert.True(first.activeSelf && second.activeSelf && first != second);
                Assert.Equal((prefab.name, prefab.name), (first.name, second.name));
                new VisionImportorTrilibSilence().ImportFile(file, o => silent = o, "chair", "obj");
                Assert.Equal("chair", silent.name);
                Kit.Frames(15);
                Assert.False(bar.gameObject.activeSelf);
            }
            finally
            {
                if (prefabs.TryGetValue(file, out var p)) Kit.Destroy(p);
                prefabs.Remove(file);
                File.Delete(file);
                Kit.Destroy(first, second, silent, bar);
            }
        }
    }
}
