/*
 * Drags ChannelItem clips inside a Channel and checks where they land. Each drag is a pointer
 * down, a single drag event and a pointer up from a fixed press point. EngineLoop.RunFrame lets
 * the channel lay out its items before a drag and move them between frames.
 */
using New;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ChannelItemDragTests
{
    /// <summary>
    /// Each clip is an Image child of the channel with a ChannelItem on it; x and width are set
    /// directly on its rect.
    /// </summary>
    static ChannelItem Clip(Channel channel, float x, float width)
    {
        var clip = UiKit.Add<Image>("clip" + x, channel.gameObject).gameObject.AddComponent<ChannelItem>();
        clip.Rect.sizeDelta = new Vector2(width, 20);
        clip.Rect.anchoredPosition = new Vector2(x, 0);
        return clip;
    }

    static void Drag(ChannelItem clip, Vector2 by)
    {
        // Press and current position start equal, so the drag delta is exactly `by`.
        var e = UiKit.Pointer();
        e.pressPosition = new Vector2(500, 500);
        e.position = e.pressPosition;
        clip.OnPointerDown(e);
        e.position = e.pressPosition + by;
        clip.OnDrag(e);
        clip.OnPointerUp(e);
    }

    [Fact]
    public void ADraggedClipStopsAtItsNeighboursAndOnlyMovesAlongTheTrack()
    {
        var channel = UiKit.Add<Channel>("track");
        var a = Clip(channel, 0, 100);
        var b = Clip(channel, 300, 100);
        var c = Clip(channel, 450, 50);
        EngineLoop.RunFrame();

        // Moving b (300–400) 250 left would put it at 50–150, over a (0–100), so it stops at 100;
        // the 30 upward is dropped and y stays 0.
        Drag(b, new Vector2(-250, 30));
        Assert.Equal(new Vector2(100, 0), b.Rect.anchoredPosition);
        Drag(b, new Vector2(120, 0));
        // From 100, +120 lands at 220–320, clear of a and of c (450–500).
        Assert.Equal(220f, b.left);
        // past the right neighbour its right edge rests on the neighbour's left edge
        Drag(b, new Vector2(150, 0));
        Assert.Equal(350f, b.left);
        Assert.Equal(c.left, b.right);
        // a free spot is taken as it is
        Drag(a, new Vector2(120, 0));
        Assert.Equal(120f, a.left);
        Object.Destroy(channel.gameObject);
    }

    [Fact]
    public void AClipPushedOffItsRowEasesBackToIt()
    {
        var channel = UiKit.Add<Channel>("track");
        var a = Clip(channel, 0, 100);
        EngineLoop.RunFrame();
        // The clip is pushed 40 off its row by hand. After a sixtieth of a second it is somewhere
        // between 1 and 39, so it moves gradually. After a further 0.1 s it is back at exactly 0.
        a.Rect.anchoredPosition = new Vector2(0, 40);
        EngineLoop.RunFrame(1 / 60f);
        Assert.InRange(a.Rect.anchoredPosition.y, 1f, 39f);
        EngineLoop.RunFrame(0.1f);
        Assert.Equal(0f, a.Rect.anchoredPosition.y);
        Object.Destroy(channel.gameObject);
    }
}
