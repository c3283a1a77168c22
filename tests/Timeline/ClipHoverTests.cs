/*
 * Sets up a ContentEditorHover with L and R hover GUIs and a SingleInstanceSpriteHolder. The
 * holder's single private Pair maps "editorableclip" to a highlight image. The test then calls the
 * private UpdateState as clips are hovered and left. It checks that the highlight is reparented to
 * the hovered clip, that a clip being dragged keeps it, and that the private processing step hands
 * it over once the drag ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipHoverTests
{
    [Fact]
    public void AHoveredClipGetsTheHighlightUnlessAnotherClipIsBeingDragged()
    {
        var hover = UiKit.Add<ContentEditorHover>("hover");
        var l = FrameKit.Put<ContentEditorHoverGUI>(hover, "L");
        FrameKit.Put<ContentEditorHoverGUI>(hover, "R");
        var holder = UiKit.Add<SingleInstanceSpriteHolder>("holder");
        var highlight = UiKit.Add<Image>("highlight", holder.gameObject);
        // Pair is a non-public nested type, so it and the Items array holding it are built by
        // reflection.
        var pair = Activator.CreateInstance(typeof(SingleInstanceSpriteHolder).GetNestedType("Pair", System.Reflection.BindingFlags.NonPublic));
        UiKit.Set(pair, "ItemName", "editorableclip");
        UiKit.Set(pair, "Image", highlight);
        var items = Array.CreateInstance(pair.GetType(), 1);
        items.SetValue(pair, 0);
        UiKit.Set(holder, "Items", items);
        var clips = new GameObject("clips");
        // The clips sit under an inactive parent, so Unity calls no Awake or OnEnable on their
        // components.
        clips.SetActive(false);
        var subtitle = UiKit.Add<Timeline_SubtitleClip>("subtitle", clips);
        var content = UiKit.Add<TimelineContentClip>("content", clips);
        void State(Timeline_Clip c, bool on) => UiKit.Call(hover, "UpdateState", c, on, c.State);
        try
        {
            FrameKit.Frames(1);
            State(subtitle, true);
            Assert.True(l.gameObject.activeSelf && highlight.gameObject.activeSelf);
            Assert.Same(subtitle.transform, highlight.transform.parent);
            // Hovering the content clip turns L off.
            State(content, true);
            Assert.False(l.gameObject.activeSelf);
            // Leaving the subtitle while the content clip is hovered keeps the highlight on, and
            // LastActived stays the content clip.
            State(subtitle, false);
            Assert.True(highlight.gameObject.activeSelf);
            Assert.Same(content, hover.LastActived);

            // While the content clip is dragged, hovering the subtitle leaves the highlight on the
            // content clip.
            content.State.isDraging = true;
            State(subtitle, true);
            Assert.Same(content.transform, highlight.transform.parent);
            content.State.isDraging = false;
            // Once the drag ends, processing moves the highlight to the subtitle that is still
            // hovered.
            UiKit.Call(hover, "processing");
            Assert.Same(subtitle, hover.LastActived);
            Assert.Same(subtitle.transform, highlight.transform.parent);
        }
        finally
        {
            FrameKit.Destroy(hover, holder, highlight, clips);
        }
    }
}
