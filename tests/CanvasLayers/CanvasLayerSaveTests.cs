/*
 * Tests that a newly created canvas layer writes its profile JSON when flushed, rewrites it only
 * while it has pending changes, and can be found by guid only while its object is active. Editor
 * data and a project are prepared first, and TempWorkCache bounds the files written. The layer's
 * serialized fields are filled by reflection because no scene wires them, then PrecheckComponents
 * runs before OnCreateNew, which sets up File and Component.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerSaveTests
{
    [Fact]
    public void ANewCanvasLayerIsSavedAsItsProfileOnlyWhenItChangedAndIsFoundByItsGuidWhileShown()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        using (var work = new TempWorkCache())
        {
            var go = new GameObject("字幕板", typeof(RectTransform));
            // The object stays inactive until the lookup step, so the guid lookup can be shown to
            // depend on activation.
            go.SetActive(false);
            var layer = go.AddComponent<CanvasLayerCustom>();
            // These fields would normally come from the inspector; empty text and image arrays
            // give a layer with no graphics.
            UiKit.Set(layer, "m_canvas", go.AddComponent<Canvas>());
            UiKit.Set(layer, "myTexts", new VisionTextBehaviour[0]);
            UiKit.Set(layer, "myImages", new VisionImageBehaviour[0]);
            go.transform.position = new Vector3(1, 2, 3);
            try
            {
                layer.PrecheckComponents();
                UiKit.Call(layer, "OnCreateNew");
                var profile = layer.File;
                layer.Component.OnSaveFlush();
                var json = File.ReadAllText(profile.Path);
                Assert.Contains("\"guid\":\"" + layer.guid + "\"", json);
                Assert.Contains("\"ComponentName\":\"字幕板\"", json);
                // The profile snapshot takes its position from the transform set earlier, (1, 2,
                // 3).
                Assert.Equal(new Vector3(1, 2, 3), profile.snap.Position);

                // 没有改动: 不重写; 改动后重写
                File.Delete(profile.Path);
                layer.Component.OnSaveFlush();
                Assert.False(File.Exists(profile.Path));
                // A non-zero change count is what makes the next flush write the file again.
                UiKit.Set(layer, "changes", 5);
                layer.Component.OnSaveFlush();
                Assert.True(File.Exists(profile.Path));

                go.SetActive(true);
                // The same layer instance comes back from Find while it is active, and null comes
                // back once it is deactivated.
                Assert.Same(layer, CanvasLayerEditor.Find(layer.guid));
                go.SetActive(false);
                Assert.Null(CanvasLayerEditor.Find(layer.guid));
            }
            finally
            {
                // The layer's animator is unregistered from Player by hand so it does not keep
                // playing in later tests.
                UiKit.Call(typeof(Player), "UnRegisterObject", UiKit.Get(layer, "animator"));
                Object.DestroyImmediate(go);
            }
        }
    }
}
