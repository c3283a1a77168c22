/*
 * Checks three timeline navigation parts: TimelineGUIAutoNavi scrolling an AutoHeightLayout until
 * a focused lane is in view, TimelineRulerProvider deriving line counts from a unit width, and
 * CameraEditorTimelineRulerTextDrawer reusing its labels across refreshes. Settle runs 40 frames
 * of 0.5 s each so eased scrolling reaches its resting point before anything is asserted.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineNaviTests
{
    static void Settle() { for (int i = 0; i < 40; i++) EngineLoop.RunFrame(0.5f); }

    [Fact]
    public void FocusingALaneScrollsTheRowsUntilItIsInViewAndALaneFromElsewhereIsIgnored()
    {
        var root = new GameObject("rows", typeof(RectTransform));
        var other = UiKit.Add<AutoHeightLayoutClips>("foreign lane");
        var mouse = Input.mousePosition;
        // the pointer away from the rows, whose wheel handling would hold the scroll where it is
        Input.mousePosition = new Vector3(10, 1000, 0);
        try
        {
            // The rows stay inactive until the layout, scrollbar, curve and all ten lanes are set,
            // so the components first run with everything in place.
            root.SetActive(false);
            ((RectTransform)root.transform).sizeDelta = new Vector2(300, 100);
            var layout = root.AddComponent<AutoHeightLayout>();
            UiKit.Set(layout, "slider", UiKit.Add<Scrollbar>("bar", root));
            UiKit.Set(layout, "ScrollSpeedCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            var navi = root.AddComponent<TimelineGUIAutoNavi>();
            var lanes = new AutoHeightLayoutClips[10];
            for (int i = 0; i < lanes.Length; i++)
            {
                lanes[i] = UiKit.Add<AutoHeightLayoutClips>("lane" + i, root);
                lanes[i].Rect.sizeDelta = new Vector2(300, 20);
            }
            root.SetActive(true);
            Settle();
            // Ten 20 px lanes stack downward with lane i at -(i+1)*20, so lane 9 sits at -200 in a
            // view only 100 px high.
            Assert.Equal(-200f, lanes[9].Position, 1);

            // the last lane, below the view, comes up to its bottom edge
            navi.FocusTo(lanes[9]);
            Settle();
            // An offset of 100 brings lane 9 from -200 up to -100, the bottom edge of the 100 px
            // view.
            Assert.Equal(100f, layout.Offset, 1);
            Assert.Equal(-100f, lanes[9].Position, 1);

            // the first lane, above it, goes back to the top
            navi.FocusTo(lanes[0]);
            Settle();
            Assert.Equal(0f, layout.Offset, 1);
            // other is not among the rows, so focusing it leaves the offset at 0.
            navi.FocusTo(other);
            Settle();
            Assert.Equal(0f, layout.Offset, 1);
        }
        finally { Object.DestroyImmediate(root); Object.DestroyImmediate(other.gameObject); Input.mousePosition = mouse; }
    }

    [Fact]
    public void TheRulerDrawsTenSmallLinesPerUnitWidthWithTheUnitHeldTo30To130()
    {
        var ruler = UiKit.Add<TimelineRulerProvider>("ruler");
        try
        {
            ruler.Rect.sizeDelta = new Vector2(1000, 20);
            var small = UiKit.Add<EulerImage>("small", ruler.gameObject);
            var edge = UiKit.Add<EulerImage>("edge", ruler.gameObject);
            UiKit.Set(ruler, "small", small);
            UiKit.Set(ruler, "edge", edge);
            // A unit of 100.9 is cut to 100, so the 1000 px ruler gets 1000 / 100 * 10 = 100 small
            // lines and 10 edge lines.
            UiKit.Call(ruler, "SetUnit", 100.9f);
            Assert.Equal(100f, (float)UiKit.Get(small, "m_LineCount"), 3);
            Assert.Equal(10f, (float)UiKit.Get(edge, "m_LineCount"), 3);
            // A unit of 500 is held to 130, giving 10000/130 small lines; below, 5 is held to 30.
            UiKit.Call(ruler, "SetUnit", 500f);
            Assert.Equal(10000f / 130, (float)UiKit.Get(small, "m_LineCount"), 3);
            UiKit.Call(ruler, "SetUnit", 5f);
            Assert.Equal(10000f / 30, (float)UiKit.Get(small, "m_LineCount"), 3);
        }
        finally { Object.DestroyImmediate(ruler.gameObject); }
    }

    [Fact]
    public void TheCameraRulerRedrawsTenLabelsReusingTheOnesItShowedBefore()
    {
        var drawer = UiKit.Add<CameraEditorTimelineRulerTextDrawer>("camera ruler");
        try
        {
            var prefab = UiKit.Add<CameraEditorTimelineRulerTextClip>("label", drawer.gameObject);
            var ds = UiKit.Get(drawer, "ds");
            UiKit.Set(ds, "prefab", prefab);
            // A second Refresh adds no new labels. The 10 shown labels plus the prefab under the
            // drawer make 11 clips.
            drawer.Refresh();
            drawer.Refresh();
            var shown = (System.Collections.IList)UiKit.Get(ds, "alreadyDisplay");
            Assert.Equal(10, shown.Count);
            Assert.Equal(11, drawer.GetComponentsInChildren<CameraEditorTimelineRulerTextClip>(true).Length);
            foreach (CameraEditorTimelineRulerTextClip label in shown) Assert.True(label.gameObject.activeSelf);
        }
        finally { Object.DestroyImmediate(drawer.gameObject); }
    }
}
