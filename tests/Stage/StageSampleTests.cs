/*
 * Drives a two-clip stage through its steps with clips that log each call, checking that a forward
 * step either plays the current clip or finishes it before moving on, and that a backward step
 * prepares a clip again. Both clips write into one shared list, so the order of calls across clips
 * can be asserted. Stage finishes its enter and quit phases at once, and finishes instantiating
 * unless Hangs is set.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class StageSampleTests
{
    /// <summary>
    /// CanPlay is true only between Prepare and Play: Prepare sets Prepared and clears Finished,
    /// Play clears Prepared and sets isPlaying, and Finish clears isPlaying and sets Finished.
    /// </summary>
    internal class Clip : IAnimateClip
    {
        private readonly string name;
        private readonly List<string> log;
        public Clip(string name, List<string> log) { this.name = name; this.log = log; }
        public bool Prepared { get; private set; }
        public bool Finished { get; private set; }
        public bool isPlaying { get; private set; }
        public Action OnAnimateQuit { get; set; }
        public bool CanPlay() => Prepared;
        public void Prepare() { log.Add(name + ".prepare"); Prepared = true; Finished = false; }
        public void Play() { log.Add(name + ".play"); Prepared = false; isPlaying = true; }
        public void Finish() { log.Add(name + ".finish"); isPlaying = false; Finished = true; }
    }

    internal class Stage : StageSample
    {
        /// <summary>
        /// When true, Instantiate leaves InstantiateFinished false; this test leaves it false.
        /// </summary>
        public bool Hangs;
        public Stage(params IAnimateClip[] clips) : base(clips) { }
        public override void Instantiate() { InstantiateFinished = !Hangs; }
        public override void Enter() { EnterFinished = true; }
        public override void Quit() { QuitFinished = true; }
    }

    [Fact]
    public void StepsPlayThenSkipEachClipAndStepBackRewindsBeforeLeaving()
    {
        var log = new List<string>();
        var stage = new Stage(new Clip("a", log), new Clip("b", log));
        stage.Init();
        Assert.Equal(-1, stage.AnimateIndex);
        // Whatever Init logged is dropped, so the log holds only the calls made by the steps.
        log.Clear();

        Assert.True(stage.MoveForward());  // a starts
        Assert.True(stage.MoveForward());  // a skips to its end
        Assert.True(stage.MoveForward());  // b starts
        Assert.True(stage.MoveForward());  // b skips to its end
        Assert.False(stage.MoveForward()); // nothing after b
        Assert.Equal(1, stage.AnimateIndex);
        Assert.Equal(new[] { "a.play", "a.finish", "b.play", "b.finish" }, log);
        log.Clear();

        Assert.True(stage.MoveBackward());  // b is made ready again
        Assert.True(stage.MoveBackward());  // back to a, made ready
        Assert.False(stage.MoveBackward()); // nothing before a
        Assert.Equal(0, stage.AnimateIndex);
        Assert.Equal(new[] { "b.prepare", "a.prepare" }, log);
    }
}
