/*
 * Checks the steps that hide things on the timeline: a graphic's hold-before-start step, a hide
 * step that finds its layer by GUID, and the layer's own invisible-before-start phase. The layer
 * comes from CanvasLayerPhaseTests.Layer. It is unregistered from the Player and the layer editor
 * before it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasHidingTests
{
    [Fact]
    public void HideAndKeepHiddenStepsFindTheirLayerOrGraphicByGuidAndHideIt()
    {
        using (new TempWorkCache())
        {
            var layer = CanvasLayerPhaseTests.Layer();
            var go = layer.gameObject;
            try
            {
                var image = UiKit.Add<VisionImageBehaviour>("image", go);
                UiKit.Set(image, "referenceClip", new TextClip { GUID = "image-1", start = 1, end = 5 });
                ((List<VisionImageBehaviour>)UiKit.Get(layer, "images")).Add(image);
                go.SetActive(true);
                // the graphics list is gathered once a frame
                FrameKit.Frames();
                Assert.True(layer.Visible && image.gameObject.activeSelf);

                // the graphic's first step keeps it hidden until its clip starts
                var standby = ((List<ICanvasAnimate>)UiKit.Call(image, "GetAnimatesFullList"))[0];
                Assert.IsType<icanim_KeepInVisible>(standby);
                // 0.5 s is before the image clip's start of 1, so the graphic is hidden.
                standby.Seek(0.5f);
                Assert.False(image.gameObject.activeSelf);

                var hide = new icanim_InstanceHideCanvas(layer.guid, 3f, 4f);
                // The step has not found its layer yet. Once the first Seek resolves the GUID, its
                // text gains "(layer)".
                Assert.DoesNotContain("(layer)", hide.ToString());
                hide.Seek(3.5f);
                Assert.False(go.activeSelf);
                Assert.Contains("(layer)", hide.ToString());

                go.SetActive(true);
                UiKit.Call(layer, "UpdateAnimateInfo", 2f, 10f, 1f, 1f);
                var before = (ICanvasAnimate)UiKit.Get(layer, "CanvasInvisible");
                Assert.IsType<icanim_KeepCanvasInvisible>(before);
                // The window now starts at 2, so seeking to 1 falls in the invisible phase.
                before.Seek(1f);
                Assert.False(go.activeSelf);
                // a step whose layer is nowhere does nothing
                new icanim_InstanceHideCanvas("no such layer", 0f, 1f).Seek(0.5f);
            }
            finally
            {
                UiKit.Call(typeof(Player), "UnRegisterObject", UiKit.Get(layer, "animator"));
                CanvasLayerEditor.unRegister(layer);
                Object.DestroyImmediate(go);
            }
        }
    }
}
