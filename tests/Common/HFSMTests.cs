/*
 * Checks HFSM<T>. The first Process enters the first state and updates it in the same call, and
 * each later call updates the current state. Once ShouldLeave is true, one call exits that state
 * and enters and updates the next. Adding the same key twice throws.
 */
using Xunit;

public class HFSMTests
{
    private class Counter : HObjectBehaviour
    {
        public int Runs;
        public override void running() { Runs++; }
    }

    [Fact]
    public void ProcessEntersUpdatesAndMovesToTheNextStateWhenTheConditionHolds()
    {
        var fsm = new HFSM<int>();
        bool leave = false;
        var enterB = new Counter();
        var updateA = new Counter();
        var a = fsm.Add(0).OnUpdate(updateA).ShouldLeave(() => leave).NextIs(1);
        var b = fsm.Add(1).OnEnter(enterB).ShouldLeave(() => false);

        // The first call enters the first state and, as it is not done, updates it at once.
        fsm.Process();
        Assert.Equal(1, updateA.Runs);
        fsm.Process();
        Assert.Equal(2, updateA.Runs);
        Assert.Equal(HObjectState<int>.FSMStateState.Update, a.State);
        Assert.Equal(0, enterB.Runs);

        leave = true;
        // One call moves a to Exit and carries b through its entry into Update.
        fsm.Process();
        Assert.Equal(HObjectState<int>.FSMStateState.Exit, a.State);
        Assert.Equal(1, enterB.Runs);
        Assert.Equal(HObjectState<int>.FSMStateState.Update, b.State);
    }

    [Fact]
    public void AddingAStateTwiceThrows()
    {
        var fsm = new HFSM<string>();
        fsm.Add("idle");
        // xUnit's Assert.Throws needs the exact type, so the helper has to throw System.Exception
        // itself, not a subclass of it.
        Assert.Throws<System.Exception>(() => fsm.Add("idle"));
    }
}
