/*
 * Checks that a UnityEventListener runs its callback while its holder lives, reports workable as
 * false once the holder is destroyed, and still matches the destroyed holder in isListener while
 * rejecting any other object.
 */
using TalbevikCor_UL;
using UnityEngine;
using Xunit;

public class UnityEventListenerTests
{
    [Fact]
    public void AListenerStopsBeingWorkableOnceItsHolderIsDestroyedButStillKnowsIt()
    {
        var holder = new GameObject("panel");
        int calls = 0;
        var listener = new UnityEventListener(holder, () => calls++);
        Assert.True(listener.workable);
        listener.Invoke();
        Assert.Equal(1, calls);

        Object.DestroyImmediate(holder);
        Assert.False(listener.workable);
        Assert.True(listener.isListener(holder));
        var other = new GameObject("other");
        Assert.False(listener.isListener(other));
        Object.DestroyImmediate(other);
    }
}
