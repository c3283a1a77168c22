/*
 * Tests 2D editor helpers reached by reflection: building a text clip at the playhead with its
 * list label and ToString, merging two quick clicks into one double-click action, and capping an
 * imported image's size against its canvas. Player's playhead and the static double-click action
 * are reset in finally.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TextAndImageCreationTests
{
    /// <summary>
    /// Static non-public flags reach the hidden static field onDoubleClickAction.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.Static | BindingFlags.NonPublic;

    /// <summary>
    /// GetDisplayText is non-public, so it is called by reflection.
    /// </summary>
    static string Label(TextClip clip) => (string)UiKit.Call(clip, "GetDisplayText");

    [Fact]
    public void ANewTextClipLastsOneSecondFromThePlayheadAndListsByItsFirstTenCharacters()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        // With the playhead at 2, the new clip covers 2 to 3.
        Player.Seek(2f);
        try
        {
            var clip = (TextClip)UiKit.Call(typeof(VAEditor2D), "CreateBaseTextClip", "你好世界，这是一段较长的字幕");
            Assert.Equal((2f, 3f), (clip.start, clip.end));
            Assert.Equal("Arial", clip.ExtraData.FontRefer);
            // The label keeps only the first ten characters of the longer text.
            Assert.Equal("你好世界，这是一段较", Label(clip));
            // ToString writes "text_" and the first three characters, then the start and end with
            // two decimals.
            Assert.StartsWith("text_你好世,--2.00--3.00", clip.ToString());
            var empty = new TextClip();
            // An empty clip is listed with a fixed placeholder label instead of blank text.
            Assert.Equal("未输入文本", Label(empty));
            empty.ExtraData.Text = "Hi";
            // A default clip runs from 0 to 1.
            Assert.Equal("text_Hi,--0.00--1.00", empty.ToString());
        }
        finally { Player.Seek(0f); }
    }

    [Fact]
    public void TwoClicksWithinHalfASecondActOnTheSelectionOnlyOnce()
    {
        var action = typeof(VAEditor2D).GetField("onDoubleClickAction", Hidden);
        int fired = 0;
        action.SetValue(null, (Action)(() => fired++));
        try
        {
            foreach (var gap in new[] { 0.2f, 0.6f })
            {
                // A one-second frame before each pair keeps it from pairing with the clicks before
                // it.
                EngineLoop.RunFrame(1f);
                VAEditor2D.OnClickRev();
                EngineLoop.RunFrame(gap);
                VAEditor2D.OnClickRev();
            }
            // Only the 0.2-second pair is within half a second, so the action fires once; the
            // 0.6-second pair does not.
            Assert.Equal(1, fired);
        }
        finally { action.SetValue(null, null); }
    }

    [Fact]
    public void AnImportedImageIsScaledDownToAThirdOfItsCanvas()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(900, 600);
        var image = UiKit.Add<VisionImageBehaviour>("image", canvas);
        // Clamp passes a graphic size through clampSize for the 900×600 canvas and returns the
        // adjusted size.
        Vector2 Clamp(float x, float y)
        {
            var data = new VisionGraphicData { Size = new Vector2(x, y) };
            UiKit.Call(typeof(VAEditor2D), "clampSize", data, image);
            return data.Size;
        }
        try
        {
            // The caps are 0.333 of the canvas, 299.7×199.8. The 600×400 image is over both, so it
            // is scaled by 0.4995 to exactly 299.7×199.8.
            Assert.Equal(new Vector2(299.7f, 199.8f), Clamp(600, 400));
            // Only the height is over its cap (399.6 > 199.8), so the image is halved and its
            // width becomes 50.
            Assert.Equal(new Vector2(50, 199.8f), Clamp(100, 399.6f));
            // 120×80 is within both caps and is left unchanged.
            Assert.Equal(new Vector2(120, 80), Clamp(120, 80));
        }
        finally { UnityEngine.Object.DestroyImmediate(canvas); }
    }
}
