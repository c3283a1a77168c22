/*
 * Runs several of the project's frame-driven scripts and helpers through EngineLoop frames and
 * checks what each frame leaves behind. Covered are keyboard movement, a zoom-in scale that
 * removes itself, the MonoSingleton accessor, AsyncHelper's coroutine host, VisionBundle loading
 * from registered bytes, and VisionRuntimePreview's rendered copy. Tests that set an Input axis
 * set it back to 0 in finally, since the axes are shared by every test.
 */
using System.Collections;
using UnityEngine;
using Xunit;

// The project's scripts driven by the engine stand-in's frame loop. The loop is one static engine, so these
// tests share a collection and never run at the same time.
[Collection("UnityEngine loop")]
public class EngineLoopJobsTests
{
    [Fact]
    public void KeyboardTranslateMovesAlongItsFacingByAxisSpeedAndFrameTime()
    {
        var go = new GameObject("mover");
        go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        go.AddComponent<KeyboardTranslate>().speed = 2f;
        Input.SetAxis("Vertical", 1f);
        try
        {
            EngineLoop.RunFrame(0.5f);
            // forward turned 90 degrees about y is +x: axis 1 * speed 2 * 0.5 s
            Assert.Equal(1f, go.transform.position.x, 4);
            Assert.Equal(0f, go.transform.position.z, 4);
        }
        finally
        {
            Input.SetAxis("Vertical", 0f);
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void KeyboardTranslateStaysWhenNotEnabled()
    {
        var go = new GameObject("still");
        // With enable false, a Horizontal axis of 1 over a 0.5 s frame leaves the object at the
        // origin.
        go.AddComponent<KeyboardTranslate>().enable = false;
        Input.SetAxis("Horizontal", 1f);
        try
        {
            EngineLoop.RunFrame(0.5f);
            Assert.Equal(Vector3.zero, go.transform.position);
        }
        finally
        {
            Input.SetAxis("Horizontal", 0f);
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void TransformScaleZoomInGrowsToMaximalSizeThenRemovesItself()
    {
        var go = new GameObject("zoom");
        var zoom = go.AddComponent<TransformScaleZoomIn>();
        zoom.MaximalSize = 2f;

        // The scale is 1 after 0.125 s. After a further 0.13 s it has reached MaximalSize 2 and
        // the component has destroyed itself; zoom == null uses Unity's destroyed-object
        // comparison.
        EngineLoop.RunFrame(0.125f);
        Assert.Equal(1f, go.transform.localScale.x, 3);
        EngineLoop.RunFrame(0.13f);
        Assert.Equal(2f, go.transform.localScale.x, 3);
        Assert.True(zoom == null);
        Object.DestroyImmediate(go);
    }

    /// <summary>
    /// Counts Init calls so the test can see that each instance is initialised once.
    /// </summary>
    private class Single : Common.MonoSingleton<Single>
    {
        public int Inits;
        protected override void Init() { Inits++; }
    }

    [Fact]
    public void MonoSingletonMakesOneObjectAndInitsItOnce()
    {
        var first = Single.I;
        Assert.Same(first, Single.I);
        Assert.Equal(1, first.Inits);
        Object.DestroyImmediate(first.gameObject);
        Assert.NotSame(first, Single.I);
        Object.DestroyImmediate(Single.I.gameObject);
    }

    /// <summary>
    /// Logs a, yields for one frame, then logs b.
    /// </summary>
    private static IEnumerator TwoFrames(List log)
    {
        log.Add("a");
        yield return null;
        log.Add("b");
    }

    /// <summary>
    /// Inside this class the name List means this string list, not the generic type.
    /// </summary>
    private class List : System.Collections.Generic.List<string> { }

    [Fact]
    public void AsyncHelperRunsTheRoutineThenCallsBackAndDropsItsHost()
    {
        var log = new List();
        // The routine runs up to its first yield inside Run, so a is logged at once and a host
        // named "run coroutine" exists. One frame later b is logged, the callback adds done, and
        // the host is gone.
        AsyncHelper.Run(TwoFrames(log), () => log.Add("done"));
        Assert.Equal(new[] { "a" }, log);
        Assert.NotNull(GameObject.Find("run coroutine"));

        EngineLoop.RunFrame(0.02f);
        Assert.Equal(new[] { "a", "b", "done" }, log);
        Assert.Null(GameObject.Find("run coroutine"));
    }

    [Fact]
    public void VisionBundleLoadsTheBundleOfTheRegisteredBytes()
    {
        // Put makes loading these bytes give back the given bundle. Register stores the bytes
        // under the name that VisionBundle loads by.
        var bytes = new byte[] { 1, 2, 3, 4 };
        var given = AssetBundle.Create("scene-a");
        AssetBundle.Put(bytes, given);
        VisionAssetsUtility.Init();
        VisionAssetsUtility.Register("scene-a", bytes);

        AssetBundle loaded = null;
        var bundle = new VisionBundle("scene-a");
        bundle.AsyncLoadBundle(b => loaded = b);
        // The load finishes on a later frame, so RunUntil runs frames until the callback has set
        // loaded.
        EngineLoop.RunUntil(() => loaded != null, 10);

        Assert.Same(given, loaded);
        Assert.True(bundle.Loaded);
        loaded.Unload(false);
    }

    [Fact]
    public void VisionBundleReportsAnErrorWhenTheBytesAreNoBundle()
    {
        VisionAssetsUtility.Init();
        // A single byte that was never put as a bundle makes the load fail, and the message
        // reaches the LogHandle's ErrorHandle.
        VisionAssetsUtility.Register("broken", new byte[] { 9 });
        string error = null;
        var handle = new LogHandle { ErrorHandle = e => error = e };

        new VisionBundle("broken").AsyncLoadBundle(b => { }, handle);
        EngineLoop.RunUntil(() => error != null, 10);

        Assert.Equal("unknow error while loading broken", error);
    }

    [Fact]
    public void VisionRuntimePreviewShowsACopyOfThePrefabUnderItsRootOnLayer10AndDropsTheLastOne()
    {
        var prefab = new GameObject("model");
        new GameObject("body", typeof(MeshRenderer)).transform.SetParent(prefab.transform, false);
        prefab.SetActive(false);
        var root = new GameObject("root").transform;
        var preview = new GameObject("preview").AddComponent<VisionRuntimePreview>();
        var camera = new GameObject("cam").AddComponent<Camera>();
        UiKit.Set(preview, "prefabRoot", root);
        UiKit.Set(preview, "renderCamera", camera);

        GameObject first = null, second = null;
        // The second SetOn replaces the first copy, which is destroyed by the following frame. The
        // new copy is active, scaled 5× and parented under root, with its renderer child on layer
        // 10, while the inactive prefab and its child stay unchanged. The returned 64×32 texture
        // is the camera's target.
        preview.SetOn(prefab, 64, 64, ref first);
        var texture = preview.SetOn(prefab, 64, 32, ref second);
        EngineLoop.RunFrame(0.02f);

        Assert.True(first == null);
        Assert.NotSame(prefab, second);
        Assert.Same(texture, camera.targetTexture);
        Assert.Equal(64, texture.width);
        Assert.Equal(32, texture.height);
        Assert.Same(root, second.transform.parent);
        Assert.True(second.activeSelf && !prefab.activeSelf);
        Assert.Equal(new Vector3(5f, 5f, 5f), second.transform.localScale);
        Assert.Equal(10, second.transform.GetChild(0).gameObject.layer);
        Assert.Equal(0, prefab.transform.GetChild(0).gameObject.layer);
    }
}
