/*
 * Drives StagePlayerSample through a Player subclass whose step provider always steps forward,
 * using the Stage and Clip helpers from StageSampleTests. Play reports completion through
 * OnPlayFinished, so the test waits on an event with a 5 s limit. The recorded log shows every
 * stage prepared before any stage plays, then each stage playing and finishing in turn. Init on a
 * stage that hangs must throw StagePlayerTimeOutException.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

public class StagePlayerTests
{
    /// <summary>
    /// Always reports a step and always steps forward, never steps back and never allows quitting.
    /// </summary>
    private class AlwaysForward : IStepProvider
    {
        public bool AnyStep() => true;
        public bool StepForward() => true;
        public bool StepBackward() => false;
        public bool CanQuit() => false;
    }

    private class Player : StagePlayerSample
    {
        private IStepProvider provider = new AlwaysForward();
        public Player(params IStage[] stages) : base(stages) { }
        /// <summary>
        /// The provider is kept in a field so the base class can both read it and replace it
        /// through SetStepProvider.
        /// </summary>
        protected override IStepProvider GetStepProvider() => provider;
        protected override void SetStepProvider(IStepProvider value) => provider = value;
    }

    [Fact]
    public void PlayRunsEveryStageToItsEndInTurnAndThenReportsFinished()
    {
        var log = new List<string>();
        var player = new Player(
            new StageSampleTests.Stage(new StageSampleTests.Clip("a", log)),
            new StageSampleTests.Stage(new StageSampleTests.Clip("b", log)));
        var done = new ManualResetEventSlim();
        bool initDone = false;
        player.OnInitFinished = () => initDone = true;
        player.OnPlayFinished = done.Set;

        player.Play();

        // Wait returns false after 5000 ms, so a player that never finishes fails the test instead
        // of blocking it.
        Assert.True(done.Wait(5000));
        Assert.True(initDone);
        // Both stages are prepared first, then a plays and finishes before b starts.
        Assert.Equal(new[] { "a.prepare", "b.prepare", "a.play", "a.finish", "b.play", "b.finish" }, log);
    }

    [Fact]
    public void InitGivesUpOnAStageThatNeverInstantiates()
    {
        var player = new Player(new StageSampleTests.Stage { Hangs = true });
        Assert.Throws<StagePlayerTimeOutException>(() => player.Init());
    }
}
