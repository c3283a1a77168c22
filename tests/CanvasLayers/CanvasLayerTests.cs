/*
 * Tests how canvas layers play: visibility between their show and hide clips, collection of every
 * playing layer's graphics, and the background-colour property. Play builds a layer with hand-set
 * image and text lists and binds it to a new CanvasLayerAnimator. Image makes a graphic whose clip
 * carries a HierarchyIndex, or no clip at all for a negative order. Graphics collection needs the
 * animators registered with Player and a frame run, and each test undoes both in finally.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerTests
{
    /// <summary>
    /// Non-public flags are needed to reach Player's hidden RegisterObject.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

    // A layer whose lists PrecheckComponents would have built, played by its animator.
    static CanvasLayerAnimator Play(List<GameObject> made, params VisionImageBehaviour[] images)
    {
        var layer = UiKit.Add<CanvasLayerCustom>("layer");
        made.Add(layer.gameObject);
        UiKit.Set(layer, "images", new List<VisionImageBehaviour>(images));
        UiKit.Set(layer, "texts", new List<VisionTextBehaviour>());
        var animator = new CanvasLayerAnimator();
        // SetCnavas binds the animator to the layer; animator.Canvas then returns it.
        UiKit.Call(animator, "SetCnavas", layer);
        return animator;
    }

    static VisionImageBehaviour Image(int order, List<GameObject> made)
    {
        var image = UiKit.Add<VisionImageBehaviour>("image" + order);
        made.Add(image.gameObject);
        // With no referenceClip the graphic has no order, and the collection leaves it out.
        if (order >= 0) UiKit.Set(image, "referenceClip", new RawImageClip { HierarchyIndex = order });
        return image;
    }

    [Fact]
    public void ALayerStaysHiddenOutsideItsShowAndHideClipsAndVisibleBetweenThem()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var made = new List<GameObject> { TimelinePanelKit.TimelinePanel().gameObject };
        try
        {
            var animator = Play(made);
            var layer = animator.Canvas.gameObject;
            // The two clips start at 2 and 5. Seeking 1 lands before both, seeking 4 lands between
            // them, and CaptureMaxLength − 0.5 lands after both, which gives the hidden, shown,
            // hidden asserts.
            UiKit.Call(animator, "SetCnavasAnimate", new ICanvasAnimate { StartTime = 5, Length = 1 }, new ICanvasAnimate { StartTime = 2, Length = 1 });
            animator.Seek(1f);
            Assert.False(layer.activeSelf);
            animator.Seek(4f);
            Assert.True(layer.activeSelf);
            animator.Seek(Player.CaptureMaxLength - 0.5f);
            Assert.False(layer.activeSelf);
        }
        finally { made.ForEach(Object.DestroyImmediate); }
    }

    [Fact]
    public void TheGraphicsOfEveryPlayingLayerAreCollectedInOrderOnceAFrame()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var made = new List<GameObject>();
        // a has order 1; b and c have order 0.
        var (a, b, c) = (Image(1, made), Image(0, made), Image(0, made));
        // 还没有片段的图形不算在内
        var first = Play(made, a, Image(-1, made), b);
        var second = Play(made, c);
        var register = typeof(Player).GetMethod("RegisterObject", Any);
        register.Invoke(null, new object[] { first });
        try
        {
            EngineLoop.RunFrame(0.02f);
            // GetGraphics returns the list built during the frame.
            var graphics = UiKit.Call(typeof(CanvasLayerUtil), "GetGraphics");
            Assert.Equal(new VisionGraphicBehaviour[] { b, a }, graphics);
            register.Invoke(null, new object[] { second });
            // Registering the second layer between frames leaves the same list instance and
            // contents until the next frame rebuilds it.
            Assert.Same(graphics, UiKit.Call(typeof(CanvasLayerUtil), "GetGraphics"));
            Assert.Equal(new VisionGraphicBehaviour[] { b, a }, graphics);
            EngineLoop.RunFrame(0.02f);
            UiKit.Call(typeof(CanvasLayerUtil), "GetGraphics");
            // c appears after a even though its order is 0, so sorting holds only within a layer
            // and the layers follow registration order.
            Assert.Equal(new VisionGraphicBehaviour[] { b, a, c }, graphics);
        }
        finally
        {
            foreach (var animator in new[] { first, second }) UiKit.Call(typeof(Player), "UnRegisterObject", animator);
            made.ForEach(Object.DestroyImmediate);
        }
    }

    [Fact]
    public void ALayersBackgroundColourIsOfferedOnlyWhileItsBackgroundIsShown()
    {
        var layer = UiKit.Add<CanvasLayerCustom>("layer");
        var background = UiKit.Add<Image>("background", layer.gameObject);
        UiKit.Set(layer, "backGroundImage", background);
        try
        {
            var shown = layer.GetProperties();
            // The first property is the enable toggle and the second is the colour, and both act
            // straight on the background Image.
            var (enable, colour) = ((GaldaNix_bool)shown[0], (GaldaNix_Color)Assert.IsType<GaldaNix_Color>(shown[1]));
            Assert.Equal("启用背景图像", enable.FieldName);
            Assert.True(enable.Get());
            colour.Set(new Color(0, 0, 1, 0.5f));
            Assert.Equal(new Color(0, 0, 1, 0.5f), background.color);
            // Turning the background off hides its object and drops the colour property, leaving
            // only the toggle.
            enable.Set(false);
            Assert.False(background.gameObject.activeSelf);
            Assert.IsType<GaldaNix_bool>(Assert.Single(layer.GetProperties()));
        }
        finally { Object.DestroyImmediate(layer.gameObject); }
    }
}
