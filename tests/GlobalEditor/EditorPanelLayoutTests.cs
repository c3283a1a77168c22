/*
 * Saves a timeline panel's layout into a snapshot, moves the panel, then hands the snapshot back
 * to EditorUIAnimation and steps the engine loop to check that the panel slides back to its saved
 * offsets over about a third of a second instead of jumping. The test shares the engine loop and
 * the static running flag with the other tests in its collection.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class EditorPanelLayoutTests
{
    [Fact]
    public void ASavedPanelLayoutIsAnimatedBackOverAThirdOfASecond()
    {
        var root = new GameObject("EditorUI", typeof(RectTransform));
        ((RectTransform)root.transform).sizeDelta = new Vector2(800, 600);
        // The timeline fills the bottom 30% of an 800 by 600 root with zero offsets, and that is
        // the layout the snapshot records.
        var timeline = UiKit.Add<EditorUIAnimationPanel>("Timeline", root);
        timeline.Rect.anchorMin = Vector2.zero;
        timeline.Rect.anchorMax = new Vector2(1, 0.3f);
        timeline.Rect.offsetMin = Vector2.zero;
        timeline.Rect.offsetMax = Vector2.zero;
        root.AddComponent<SceneViewPortController>();
        var animation = root.AddComponent<EditorUIAnimation>();
        var snap = ScriptableObject.CreateInstance<EditorUIAnimationSnap>();
        snap.UpdateTransforms(new List<EditorUIAnimationPanel> { timeline });
        // A frame's path joins the root's name and the panel's name.
        Assert.Equal("EditorUI/Timeline", snap.Frames[0].Path);
        try
        {
            // After this frame the panel's top edge is raised by 120, so there is a distance to
            // animate back.
            EngineLoop.RunFrame(0.05f);
            timeline.Rect.offsetMax = new Vector2(0, 120);
            // IsRunning is a static flag, so it is set on the type and cleared again in the
            // finally block.
            UiKit.Set(typeof(EditorUIAnimation), "IsRunning", true);
            UiKit.Call(animation, "SetCustomLayout", snap);
            EngineLoop.RunFrame(0.05f);
            // At 0.05 + 0.1 = 0.15 s into a move of about 0.33 s, the top offset must lie strictly
            // between its start of 120 and its target of 0.
            EngineLoop.RunFrame(0.1f);
            float midway = timeline.Rect.offsetMax.y;
            Assert.InRange(midway, 1f, 119f);
            // Five more 0.1 s frames bring the total to 0.65 s, past the move's length, so both
            // offsets must have landed on zero.
            for (int i = 0; i < 5; i++) EngineLoop.RunFrame(0.1f);
            Assert.Equal(Vector2.zero, timeline.Rect.offsetMax);
            Assert.Equal(Vector2.zero, timeline.Rect.offsetMin);
        }
        finally
        {
            UiKit.Set(typeof(EditorUIAnimation), "IsRunning", false);
            Object.DestroyImmediate(root);
        }
    }
}
