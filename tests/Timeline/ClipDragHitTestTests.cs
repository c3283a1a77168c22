/*
 * Checks HitTest.TestHit against the span of an AABB.Object. An overlapping span is a hit, and the
 * out position is the target edge on the side the span came from. A span that only touches is no
 * hit.
 */
using AABB;
using Xunit;

public class ClipDragHitTestTests
{
    [Fact]
    public void ADraggedClipRunningIntoAnotherSnapsToTheSideItCameFrom()
    {
        var target = new Object(10, 20);
        // The span 5–15 enters 10–20 from the left, so it snaps to 10; 25–15 comes from the right
        // and snaps to 20.
        Assert.True(HitTest.TestHit(5, 15, target, out float position));
        Assert.Equal(10f, position);
        Assert.True(HitTest.TestHit(25, 15, target, out position));
        Assert.Equal(20f, position);
    }

    [Fact]
    public void SpansThatOnlyTouchAreNoHitAndKeepTheDropPosition()
    {
        var target = new Object(20, 10);
        // The ends are passed high first, yet start is 10, so the constructor orders them.
        Assert.Equal(10f, target.start);
        Assert.False(HitTest.TestHit(0, 10, target, out float position));
        Assert.Equal(10f, position);
    }
}
