/*
 * Checks that CameraEditorTimelineRuler.Refresh sets the tick counts of its main and stair
 * RulerImage children and passes its offset to the stair. It then refreshes again at a lower
 * Player.TimeScale. The finally block puts the scale back, so later tests in the shared collection
 * start at 1.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraTimelineRulerTests
{
    [Fact]
    public void TheRulerTicksTheSecondsItsWidthShowsAndZoomingOutThinsThemByThirds()
    {
        var go = new GameObject("ruler", typeof(RectTransform));
        var main = UiKit.Add<RulerImage>("main", go);
        main.rectTransform.sizeDelta = new Vector2(300, 20);
        var stair = UiKit.Add<RulerImage>("stair", go);
        var ruler = go.AddComponent<CameraEditorTimelineRuler>();
        UiKit.Set(ruler, "main", main);
        UiKit.Set(ruler, "stair", stair);
        UiKit.Set(ruler, "offset", 12f);
        try
        {
            ruler.Refresh();
            // At time scale 1, a main image 300 wide gets a count of 1.5, and the stair gets ten
            // times that.
            Assert.Equal(1.5f, main.Count, 4);
            Assert.Equal(15f, stair.Count, 4);
            Assert.Equal(12f, stair.Offset);

            Player.TimeScale = 0.1f;
            ruler.Refresh();
            // At scale 0.1 the expected count is 15 / 7.59375, about 1.975, and the stair still
            // holds ten times the main count.
            Assert.Equal(15f / (1.5f * 1.5f * 1.5f * 1.5f * 1.5f), main.Count, 3);
            Assert.Equal(main.Count * 10, stair.Count, 3);
        }
        finally
        {
            Player.TimeScale = 1;
            Object.DestroyImmediate(go);
        }
    }
}
