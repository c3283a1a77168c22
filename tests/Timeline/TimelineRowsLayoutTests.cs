/*
 * Checks AutoHeightLayout stacking its AutoHeightLayoutClips rows from the top down and measuring
 * the content against the view. It also checks that the scrollbar is sized and hidden to match,
 * and that the wheel scrolls the rows only while the pointer is over them. Rows builds a 200×100
 * view with three 40 px rows and a linear scroll curve from -1 to 1. Its Dispose clears the wheel
 * axis and the pointer position, which are input state shared between tests, before destroying the
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineRowsLayoutTests
{
    sealed class Rows : System.IDisposable
    {
        public AutoHeightLayout Layout;
        public Scrollbar Bar;
        public RectTransform[] Row = new RectTransform[3];

        public Rows()
        {
            var view = new GameObject("rows", typeof(RectTransform));
            ((RectTransform)view.transform).sizeDelta = new Vector2(200, 100);
            Bar = new GameObject("bar", typeof(RectTransform)).AddComponent<Scrollbar>();
            Layout = view.AddComponent<AutoHeightLayout>();
            UiKit.Set(Layout, "slider", Bar);
            UiKit.Set(Layout, "ScrollSpeedCurve", new AnimationCurve(new Keyframe(-1, -1), new Keyframe(1, 1)));
            for (int i = 0; i < 3; i++)
            {
                var row = new GameObject("row" + i, typeof(RectTransform));
                row.transform.SetParent(view.transform, false);
                Row[i] = (RectTransform)row.transform;
                Row[i].sizeDelta = new Vector2(200, 40);
                row.AddComponent<AutoHeightLayoutClips>();
            }
        }

        /// <summary>
        /// Ten 0.1 s frames let the layout settle its positions and finish any eased scroll.
        /// </summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.RunFrame(0.1f);
        }

        public void Dispose()
        {
            Input.SetAxis("Mouse ScrollWheel", 0);
            Input.mousePosition = Vector3.zero;
            Object.DestroyImmediate(Bar.gameObject);
            Object.DestroyImmediate(Layout.gameObject);
        }
    }

    [Fact]
    public void RowsStackDownwardAndTheWheelOverTheTimelineScrollsThemToTheEnd()
    {
        using (var rows = new Rows())
        {
            // (10, 50) lies over the 200×100 view, so the wheel input later in this test reaches
            // it.
            Input.mousePosition = new Vector3(10, 50, 0);
            rows.Frames(10);
            // Each row sits at minus the total height of itself and the rows above it, so the 40
            // px rows land at -40, -80 and -120.
            Assert.Equal(new[] { -40f, -80f, -120f }, System.Array.ConvertAll(rows.Row, r => r.anchoredPosition.y));
            Assert.Equal(120f, rows.Layout.ContentHeight);
            Assert.Equal(40f, rows.Layout.Scrollable);
            Assert.True(rows.Bar.gameObject.activeSelf);
            // The bar size is view height over content height, mapped into 0.2..1: 100/120*0.8 +
            // 0.2 ≈ 0.867.
            Assert.Equal(100f / 120f * 0.8f + 0.2f, rows.Bar.size, 4);

            // A wheel value of -1 scrolls until the 40 px of overflow is used up: the bar value is
            // 1, the offset is 40, and every row moves up by 40.
            Input.SetAxis("Mouse ScrollWheel", -1);
            rows.Frames(10);
            Assert.Equal(1f, rows.Bar.value);
            Assert.Equal(40f, rows.Layout.Offset);
            Assert.Equal(new[] { 0f, -40f, -80f }, System.Array.ConvertAll(rows.Row, r => r.anchoredPosition.y));
        }
    }

    [Fact]
    public void AHiddenRowTakesNoSpaceAndContentThatFitsHidesTheScrollbar()
    {
        using (var rows = new Rows())
        {
            // The pointer is kept off the view so the wheel takes no part in this test.
            Input.mousePosition = new Vector3(10, 1000, 0);
            rows.Frames(10);
            // An inactive row is skipped, so row 2 moves up to -80. Content falls to 80, under the
            // 100 px view, so nothing can scroll and the bar is hidden.
            rows.Row[1].gameObject.SetActive(false);
            rows.Frames(10);
            Assert.Equal(-80f, rows.Row[2].anchoredPosition.y);
            Assert.Equal(80f, rows.Layout.ContentHeight);
            Assert.Equal(0f, rows.Layout.Scrollable);
            Assert.False(rows.Bar.gameObject.activeSelf);
        }
    }
}
