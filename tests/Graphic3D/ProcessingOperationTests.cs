/*
 * ProcessingOperation is true only once isDone is set, and its text shows progress 0.456 as
 * 45.60%.
 */
using Xunit;

public class ProcessingOperationTests
{
    [Fact]
    public void AnOperationTestsTrueOnceDoneAndReportsItsProgressAsAPercentage()
    {
        var op = new ProcessingOperation { progress = 0.456f, message = "reading" };
        Assert.False(op);
        Assert.Equal("Done:False, reading , 45.60%", op.ToString());
        op.isDone = true;
        Assert.True(op);
    }
}
