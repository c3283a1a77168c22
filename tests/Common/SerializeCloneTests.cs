/*
 * Checks that SerializeClone gives a deep copy through a serialize-and-read-back round trip. A
 * null source gives null. A round trip that fails gives false and a null out value.
 */
using Xunit;

[Collection("UnityEngine loop")]
public class SerializeCloneTests
{
    public class Item { public string Name; public int[] Keys; public Item Child; [LitJson.Ignore] public int Cache = -1; }
    /// <summary>
    /// Loop returns the object itself, and the test expects cloning such an object to fail.
    /// </summary>
    public class Broken { public Broken() { } public object Loop => this; }

    [Fact]
    public void ACloneIsADeepCopyAndAFailedRoundTripReportsFalse()
    {
        var item = new Item { Name = "a", Keys = new[] { 1, 2 }, Child = new Item { Name = "b" }, Cache = 42 };
        var copy = item.SerializeClone();
        Assert.NotSame(item.Keys, copy.Keys);
        Assert.Equal("a", copy.Name);
        Assert.Equal(item.Keys, copy.Keys);
        Assert.NotSame(item.Child, copy.Child);
        Assert.Equal("b", copy.Child.Name);
        // Cache is marked Ignore, so the copy keeps the field initializer's -1 instead of 42.
        Assert.Equal(-1, copy.Cache);
        Assert.Null(((Item)null).SerializeClone());
        Assert.False(new Broken().SerializeClone(out Broken none));
        Assert.Null(none);
    }
}
