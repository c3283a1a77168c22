using UnityEngine;
using Xunit;

public class PreviewTests
{
    [Fact]
    public void APreviewPutsACopyOfTheModelOnItsLayerAndRendersToANewTexture()
    {
        var preview = new GameObject("preview").AddComponent<VisionRuntimePreview>();
        var root = new GameObject("root").transform;
        var camera = new GameObject("camera").AddComponent<Camera>();
        UiKit.Set(preview, "prefabRoot", root);
        UiKit.Set(preview, "renderCamera", camera);
        var model = new GameObject("model");
        new GameObject("body").transform.SetParent(model.transform);
        model.transform.Find("body").gameObject.AddComponent<MeshRenderer>();
        GameObject created = null;
        try
        {
            var texture = preview.SetOn(model, 64, 32, ref created);

            Assert.NotSame(model, created);
            Assert.Same(root, created.transform.parent);
            Assert.Equal(10, created.layer);
            Assert.Equal(10, created.transform.Find("body").gameObject.layer);
            Assert.Equal(0, model.transform.Find("body").gameObject.layer);
            Assert.Same(texture, camera.targetTexture);
            Assert.Equal(64, texture.width);
            Assert.Equal(32, texture.height);
        }
        finally
        {
            foreach (var go in new[] { preview.gameObject, root.gameObject, camera.gameObject, model })
                Object.DestroyImmediate(go);
        }
    }
}
