/*
 * Drives TimeStateMachine.Seek with clips that log their enter, exit and seek calls, checking
 * which clip becomes current for each time.
 */
using System.Collections.Generic;
using Xunit;

public class TimeStateTests
{
    private class LogClip : TimeStateClip
    {
        public string Name;
        public List<string> Log;
        public override void OnEnter() { Log.Add("enter " + Name); }
        public override void OnExit() { Log.Add("exit " + Name); }
        public override void Seek(float time) { Log.Add("seek " + Name); }
    }

    [Fact]
    public void SeekExitsTheOldClipAndEntersTheOneHoldingTheTime()
    {
        var log = new List<string>();
        var machine = new TimeStateMachine();
        machine.Add(new LogClip { Name = "b", Log = log, Start = 2f, Length = 1f });
        machine.Add(new LogClip { Name = "a", Log = log, Start = 0.5f, Length = 1f });

        // 1 lies in a's span of 0.5 to 1.5, so a is entered and sought; 1.2 stays in a and only
        // seeks; 2.5 is in b's span of 2 to 3, so a exits before b enters.
        machine.Seek(1f);
        machine.Seek(1.2f);
        machine.Seek(2.5f);

        Assert.Equal(new[] { "enter a", "seek a", "seek a", "exit a", "enter b", "seek b" }, log);
    }

    [Fact]
    public void SeekOutsideEveryClipWithoutADefaultExitsTheClipAndEntersNone()
    {
        var log = new List<string>();
        var machine = new TimeStateMachine();
        machine.Add(new LogClip { Name = "a", Log = log, Start = 1f, Length = 1f });

        machine.Seek(1.5f);
        // 5 is past every clip, so a exits and nothing is entered or sought; going back to 1.5
        // then enters a afresh.
        machine.Seek(5f);
        machine.Seek(1.5f);

        Assert.Equal(new[] { "enter a", "seek a", "exit a", "enter a", "seek a" }, log);
    }
}
