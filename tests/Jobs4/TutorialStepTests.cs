using Xunit;

namespace Jobs4
{
    public class TutorialStepTests
    {
        [Fact]
        public void AStepRunsItsCallbacksAndShowsItsTransactionsOnlyOnceSealed()
        {
            var log = "";
            var first = new TutorialTransactionButtonClick();
            var step = new TutorialStepFullEvent()
                .onBegin(() => log += "b")
                .onUpdate(() => log += "u")
                .onFinished(() => log += "f")
                .Add(first);
            Assert.Null(step.transactions);
            step.Sealed();
            step.Add(new TutorialTransactionButtonClick());
            Assert.Equal(new TutorialTransaction[] { first }, step.transactions);

            Jobs0Kit.Call(step, "Prepare");
            Jobs0Kit.Call(step, "Update");
            Jobs0Kit.Call(step, "Update");
            Jobs0Kit.Call(step, "MarkDone");
            Assert.Equal("buuf", log);
        }
    }
}
