/*
 * Checks a graphic's five animation steps against its clip, and the copying of a graphic's rect
 * layout from one RectTransform onto another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasGraphicTimingTests
{
    [Fact]
    public void AGraphicsFiveAnimationStepsFollowItsClipAndAreRetimedInPlace()
    {
        var go = new GameObject("graphic", typeof(RectTransform));
        try
        {
            var graphic = go.AddComponent<VisionGraphicBehaviour>();
            UiKit.Set(graphic, "referenceClip", new TextClip { start = 1, end = 5 });
            var steps = (System.Collections.Generic.List<ICanvasAnimate>)UiKit.Call(graphic, "GetAnimatesFullList");
            var spans = steps.ToArray();
            // A 1–5 clip gives these step starts: waiting from 0, fade-in at 1, showing at 1.2,
            // fade-out at 4.8 (so fades of 0.2 s), hidden from 5.
            Assert.Equal(new[] { 0f, 1f, 1.2f, 4.8f, 5f }, spans.Select(s => s.StartTime));

            // The arguments are start, end, fade-in and fade-out. With 2, 8, 0.5 and 1 the steps
            // start at 0, 2, 2 + 0.5 = 2.5, 8 - 1 = 7 and 8, and the showing step lasts 7 - 2.5 =
            // 4.5.
            UiKit.Call(graphic, "UpdateAnimateInfo", 2f, 8f, 0.5f, 1f);
            // The same step objects are retimed, not replaced, so the array copied before the call
            // sees the new times.
            Assert.Same(spans[0], steps[0]);
            Assert.Equal(new[] { 0f, 2f, 2.5f, 7f, 8f }, spans.Select(s => s.StartTime));
            Assert.Equal(new[] { 2f, 0.5f, 4.5f, 1f, 65535f }, spans.Select(s => s.Length));
            Assert.Equal((2f, 8f), (graphic.referenceClip.start, graphic.referenceClip.end));
        }
        finally { Object.DestroyImmediate(go); }
    }

    [Fact]
    public void AGraphicsLayoutIsSavedFromItsRectAndRestoredOntoAnother()
    {
        var a = new GameObject("a", typeof(RectTransform));
        var b = new GameObject("b", typeof(RectTransform));
        try
        {
            var from = (RectTransform)a.transform;
            from.anchorMin = new Vector2(0, 0);
            from.anchorMax = new Vector2(0, 0);
            from.pivot = new Vector2(0, 1);
            from.localEulerAngles = new Vector3(0, 0, 30);
            from.sizeDelta = new Vector2(120, 40);
            from.anchoredPosition = new Vector2(15, -25);
            var data = new VisionGraphicData(from);

            var to = (RectTransform)b.transform;
            data.AsignTo(to);
            Assert.Equal(new Vector2(0, 1), to.pivot);
            Assert.Equal(30f, to.localEulerAngles.z, 3);
            Assert.Equal(new Vector2(120, 40), to.sizeDelta);
            Assert.Equal(new Vector2(15, -25), to.anchoredPosition);
            // A new RectTransform's anchors are centred, so zero here shows that the anchors are
            // carried over too.
            Assert.Equal(Vector2.zero, to.anchorMax);
        }
        finally { Object.DestroyImmediate(a); Object.DestroyImmediate(b); }
    }
}
