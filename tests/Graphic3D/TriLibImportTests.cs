/*
 * Checks the model importers and their progress bar, each with a bar wired through its private
 * fields. A model file is read once and cached as an inactive prefab in Importer's static
 * loadedPrefabs, keyed by file path. Each import then gets its own active copy. Callbacks are
 * checked straight after ImportFile returns, so these imports call back before returning. Static
 * state is reset in finally so later tests start clean: the cache entry, VisionImportorTrilib's
 * isBusy flag and MessageBox's instance.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TriLibImportTests
{
    [Fact]
    public void AModelIsReadOnceKeptAsAHiddenPrefabAndEachImportGetsAnActiveCopy()
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        // The static cache is read by reflection so the test can see the prefab and remove it
        // afterwards.
        var prefabs = (System.Collections.Generic.Dictionary<string, GameObject>)UiKit.Get(typeof(Vision.MovieDirector.Editor.Importer), "loadedPrefabs");
        var bar = UiKit.Add<VisionProgressBar>("progress");
        foreach (var f in new[] { "title", "message" }) FrameKit.Put<Text>(bar, f);
        FrameKit.Put<Slider>(bar, "progress");
        FrameKit.Put<Button>(bar, "cancel");
        GameObject first = null, second = null, silent = null;
        try
        {
            new VisionImportorTrilib().ImportFile(file, o => first = o, "chair", "obj");
            new VisionImportorTrilib().ImportFile(file, o => second = o, "chair", "obj");
            var prefab = prefabs[file];
            Assert.False(prefab.activeSelf);
            // Two imports of one file give two separate active copies.
            Assert.True(first.activeSelf && second.activeSelf && first != second);
            // The copies take the prefab's name, not the name passed in.
            Assert.Equal((prefab.name, prefab.name), (first.name, second.name));
            new VisionImportorTrilibSilence().ImportFile(file, o => silent = o, "chair", "obj");
            // VisionImportorTrilibSilence names its object with the name passed in.
            Assert.Equal("chair", silent.name);
            // After 15 frames the progress bar has closed.
            FrameKit.Frames(15);
            Assert.False(bar.gameObject.activeSelf);
        }
        finally
        {
            // The cache entry is removed so another test importing this path reads the file again.
            if (prefabs.TryGetValue(file, out var p)) FrameKit.Destroy(p);
            prefabs.Remove(file);
            File.Delete(file);
            FrameKit.Destroy(first, second, silent, bar);
        }
    }

    [Fact]
    public void AFailedSilentImportCallsBackWithNullAndTheBarClosesAfterTheNextImport()
    {
        var bad = Path.GetTempFileName();
        var good = Path.GetTempFileName();
        File.WriteAllText(bad, "not a model");
        File.WriteAllText(good, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        var bar = UiKit.Add<VisionProgressBar>("progress");
        foreach (var f in new[] { "title", "message" }) FrameKit.Put<Text>(bar, f);
        FrameKit.Put<Slider>(bar, "progress");
        FrameKit.Put<Button>(bar, "cancel");
        GameObject failed = null, loaded = null;
        bool called = false;
        try
        {
            var importer = new VisionImportorTrilibSilence();
            // A file that cannot be read still calls back, with null, before ImportFile returns.
            importer.ImportFile(bad, o => { called = true; failed = o; }, "bad", "fbx");
            Assert.True(called);
            Assert.Null(failed);
            importer.ImportFile(good, o => loaded = o, "chair", "obj");
            Assert.Equal("chair", loaded.name);
            // The bar that the failed import opened is closed after the next import.
            FrameKit.Frames(15);
            Assert.False(bar.gameObject.activeSelf);
        }
        finally
        {
            File.Delete(bad);
            File.Delete(good);
            FrameKit.Destroy(loaded, bar);
        }
    }

    [Fact]
    public void AfterACallbackThatThrowsTheNextImportStillCallsBack()
    {
        var first = Path.GetTempFileName();
        var second = Path.GetTempFileName();
        foreach (var file in new[] { first, second }) File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        var prefabs = (System.Collections.Generic.Dictionary<string, GameObject>)UiKit.Get(typeof(Vision.MovieDirector.Editor.Importer), "loadedPrefabs");
        var bar = UiKit.Add<VisionProgressBar>("progress");
        foreach (var f in new[] { "title", "message" }) FrameKit.Put<Text>(bar, f);
        FrameKit.Put<Slider>(bar, "progress");
        FrameKit.Put<Button>(bar, "cancel");
        // The message box sits under the mask, so it only counts as shown when the mask is active
        // too.
        var mask = UiKit.Add<UnityWindowManage>("grey mask");
        var box = UiKit.Add<MessageBox>("message box", mask.gameObject);
        foreach (var f in new[] { "label", "titlelabel" }) FrameKit.Put<Text>(box, f);
        FrameKit.Put<Button>(box, "comfirm");
        GameObject next = null;
        try
        {
            FrameKit.Frames();
            // The callback throws; the test then expects a message box rather than an exception
            // out of ImportFile.
            new VisionImportorTrilib().ImportFile(first, o => throw new System.InvalidOperationException("callback failed"), "chair", "obj");
            Assert.True(box.gameObject.activeInHierarchy);
            new VisionImportorTrilib().ImportFile(second, o => next = o, "table", "obj");
            // A later import still calls back even though the previous callback threw.
            Assert.NotNull(next);
            Assert.True(next.activeSelf);
        }
        finally
        {
            // The busy flag and the message box instance are static, so they are reset here for
            // later tests.
            UiKit.Set(typeof(VisionImportorTrilib), "isBusy", false);
            UiKit.Set(typeof(MessageBox), "messageBoxInstance", null);
            foreach (var file in new[] { first, second })
            {
                if (prefabs.TryGetValue(file, out var p)) FrameKit.Destroy(p);
                prefabs.Remove(file);
                File.Delete(file);
            }
            FrameKit.Destroy(next, bar, mask);
        }
    }
}
