/*
 * Tests that a keep-visible step finds its graphic by clip GUID among the registered, playing
 * layers and reactivates it when seeked inside its range. The layer is registered with Player and
 * a frame is run so its graphics are collected before the step looks them up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class KeepVisibleTests
{
    [Fact]
    public void AKeepVisibleStepFindsItsGraphicByIdAmongThePlayingLayersAndShowsItAgain()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var layer = UiKit.Add<CanvasLayerCustom>("layer");
        var image = UiKit.Add<VisionImageBehaviour>("image", layer.gameObject);
        UiKit.Set(image, "referenceClip", new RawImageClip { GUID = "kept" });
        UiKit.Set(layer, "images", new List<VisionImageBehaviour> { image });
        UiKit.Set(layer, "texts", new List<VisionTextBehaviour>());
        var animator = new CanvasLayerAnimator();
        UiKit.Call(animator, "SetCnavas", layer);
        // Without registration the step would have no playing layer to search.
        UiKit.Call(typeof(Player), "RegisterObject", animator);
        try
        {
            EngineLoop.RunFrame(0.02f);
            // Hiding the image first means the activeSelf assert can only pass if the step shows
            // it again.
            image.gameObject.SetActive(false);
            // The step covers 1 to 3, and seeking 2 falls inside that range.
            new icanim_KeepVisible("kept", 1, 3).Seek(2);
            Assert.True(image.gameObject.activeSelf);
        }
        finally
        {
            UiKit.Call(typeof(Player), "UnRegisterObject", animator);
            Object.DestroyImmediate(layer.gameObject);
        }
    }
}
