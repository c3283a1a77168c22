/*
 * Builds canvas layers as the scene would and checks three things: their five timeline phases, the
 * texts they take in, and the timeline row that draws and edits a layer's window. Layer is shared
 * with CanvasHidingTests. Drop undoes its registrations with the Player and the layer editor, and
 * each test runs inside a TempWorkCache scope.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerPhaseTests
{
    // A layer as the scene holds it, kept inactive so only the jobs under test run.
    internal static CanvasLayerCustom Layer(params VisionTextBehaviour[] texts)
    {
        // Editor data and the project are prepared before the layer is built. PrecheckComponents
        // runs only after the canvas, texts and images fields are set.
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var go = new GameObject("layer", typeof(RectTransform));
        go.SetActive(false);
        var layer = go.AddComponent<CanvasLayerCustom>();
        UiKit.Set(layer, "m_canvas", go.AddComponent<Canvas>());
        UiKit.Set(layer, "myTexts", texts);
        UiKit.Set(layer, "myImages", new VisionImageBehaviour[0]);
        layer.PrecheckComponents();
        return layer;
    }

    static void Drop(ICanvasLayer layer)
    {
        // Undoes the Player's registration of the layer's animator and the layer editor's
        // registration of the layer, then destroys the layer object.
        UiKit.Call(typeof(Player), "UnRegisterObject", UiKit.Get(layer, "animator"));
        CanvasLayerEditor.unRegister(layer);
        Object.DestroyImmediate(layer.gameObject);
    }

    /// <summary>
    /// Reads one of the layer's phase steps from the field of that name.
    /// </summary>
    static ICanvasAnimate Phase(ICanvasLayer layer, string name) => (ICanvasAnimate)UiKit.Get(layer, name);

    [Fact]
    public void ANewLayerShowsFromNowWithOneSecondFadesAndItsWindowLaysTheFivePhasesEndToEnd()
    {
        using (new TempWorkCache())
        {
            var layer = Layer();
            try
            {
                Assert.Equal(Player.Time.time, Phase(layer, "CanvasShown").StartTime);
                Assert.Equal(1f, Phase(layer, "CanvasShown").Length);
                // A fresh layer's hide phase starts two seconds before the capture's maximum
                // length.
                Assert.Equal(Player.CaptureMaxLength - 2, Phase(layer, "CanvasHide").StartTime, 3);

                // With a window from 2 to 10 and one-second fades: invisible from 0 for 2, shown
                // from 2 for 1, updating from 3 for 10 - 1 - 3 = 6, hide from 9 for 1, and hidden
                // from 10 for 65535.
                UiKit.Call(layer, "UpdateAnimateInfo", 2f, 10f, 1f, 1f);
                var expected = new[] { ("CanvasInvisible", 0f, 2f), ("CanvasShown", 2f, 1f), ("CanvasUpdating", 3f, 6f), ("CanvasHide", 9f, 1f), ("CanvasWasHidden", 10f, 65535f) };
                foreach (var (name, start, length) in expected)
                {
                    Assert.Equal(start, Phase(layer, name).StartTime, 3);
                    Assert.Equal(length, Phase(layer, name).Length, 3);
                }
            }
            finally
            {
                Drop(layer);
            }
        }
    }

    [Fact]
    public void ALayerTakesInItsPrebuiltTextsThatAreNotTmp()
    {
        using (new TempWorkCache())
        {
            var text = UiKit.Add<VisionTextBehaviourUGUI>("text");
            UiKit.Set(text, "referenceClip", new TextClip { start = 1, end = 5 });
            var layer = Layer(text);
            try
            {
                // The UGUI text passed in at build time is the only entry in Texts.
                Assert.Equal(new VisionTextBehaviour[] { text }, layer.Texts);
            }
            finally
            {
                Drop(layer);
                Object.DestroyImmediate(text.gameObject);
            }
        }
    }

    [Fact]
    public void TheLayersTimelineRowDrawsItsWindowAndAnEditedBarMovesTheLayersPhases()
    {
        using (new TempWorkCache())
        {
            var layer = Layer();
            var row = UiKit.Add<Timeline_Canvaslayer>("layer row");
            var bar = UiKit.Add<CanvasLayerAnimateInfoClip>("anim info", row.gameObject);
            foreach (var side in new[] { "left", "right" })
            {
                var block = UiKit.Add<CanvasLayerAnimateInfoClipBlock>(side, bar.gameObject);
                UiKit.Add<Text>("text", block.gameObject);
                UiKit.Set(bar, side, block);
            }
            FrameKit.Put<RectTransform>(bar, "body");
            UiKit.Set(row, "animInfo", bar);
            // Pixels per second on the timeline; the bar checks below are seconds times this.
            float px = Player.Time2Pixel;
            try
            {
                // The fade-out is 1.5 here, unlike the fade-in, so the drag below shows that both
                // fades are kept.
                UiKit.Call(layer, "UpdateAnimateInfo", 2f, 10f, 1f, 1.5f);
                UiKit.Call(row, "SetActive", layer);
                FrameKit.Frames();
                // an offset change redraws the row: the bar spans the window, its end blocks are the fades
                TalbevikCor.MVC.Core.Facade.instance.SendNotification("TimelineOffsetChanged", null);
                // The bar starts at 2 s and spans 10 - 2 = 8 s. Its left block is the 1 s fade-in,
                // and the body begins right after it.
                Assert.Equal(2 * px, bar.Rect.anchoredPosition.x, 3);
                Assert.Equal(8 * px, bar.Rect.sizeDelta.x, 3);
                var left = (CanvasLayerAnimateInfoClipBlock)UiKit.Get(bar, "left");
                Assert.Equal(1 * px, left.GetLength(), 3);
                Assert.Equal("显示", left.GetComponentInChildren<Text>().text);
                Assert.Equal(new Vector2(1 * px, 0), ((RectTransform)UiKit.Get(bar, "body")).offsetMin);

                // the bar dragged one second later keeps its length and its fades
                bar.Rect.anchoredPosition = new Vector2(3 * px, 0);
                UiKit.Call(bar, "UpdateAnimateInfoImmediately");
                // Moved one second later: shown at 3, updating at 3 + 1 = 4, hidden from 3 + 8 =
                // 11, and hide at 11 - 1.5 = 9.5.
                Assert.Equal(3f, Phase(layer, "CanvasShown").StartTime, 3);
                Assert.Equal(4f, Phase(layer, "CanvasUpdating").StartTime, 3);
                Assert.Equal(9.5f, Phase(layer, "CanvasHide").StartTime, 3);
                Assert.Equal(11f, Phase(layer, "CanvasWasHidden").StartTime, 3);
            }
            finally
            {
                // The row's mediator is removed from the facade by name before the row is
                // destroyed.
                TalbevikCor.MVC.Core.Facade.instance.RemoveMediator(row.mediatorName);
                Object.DestroyImmediate(row.gameObject);
                Drop(layer);
            }
        }
    }
}
