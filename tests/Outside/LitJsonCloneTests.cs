using System.Collections.Generic;
using Xunit;

public class LitJsonCloneTests
{
    public class Sample
    {
        public string name;
        public List<int> ids = new List<int>();
        public Sample child;
        [LitJson.Ignore]
        public int cache = -1;
    }

    [Fact]
    public void SerializeCloneCopiesDeepAndLeavesIgnoredMembersAtTheirDefault()
    {
        var origin = new Sample { name = "a", ids = { 1, 2 }, child = new Sample { name = "b" }, cache = 42 };

        Assert.True(origin.SerializeClone(out var copy));

        Assert.Equal("a", copy.name);
        Assert.Equal(new[] { 1, 2 }, copy.ids);
        Assert.NotSame(origin.child, copy.child);
        Assert.Equal("b", copy.child.name);
        Assert.Equal(-1, copy.cache);
    }
}
