/*
 * Shows how an EditorDecision reads as a bool: null is false, a plain one gives its value, and a
 * custom one calls its getter on every read.
 */
using Xunit;

public class EditorDecisionTests
{
    [Fact]
    public void ADecisionReadsAsItsValueACustomOneAsksEachTimeAndNoneIsNo()
    {
        EditorDecision none = null;
        Assert.False(none);
        Assert.True(new EditorDecision { value = true });

        bool allowed = false;
        var custom = new EditorDecisionCustomProperties(() => allowed);
        Assert.False(custom);
        allowed = true;
        Assert.True(custom);
        custom.value = false;   // ignored: the getter decides
        Assert.True(custom);
    }
}
