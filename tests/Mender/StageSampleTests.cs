using Test;
using Xunit;

public class StageSampleTests
{
    class Clip : IAnimateClip
    {
        public bool Prepared { get; private set; }
        public bool Finished { get; private set; }
        public bool isPlaying { get; private set; }
        public System.Action OnAnimateQuit { get; set; }
        public bool CanPlay() => !isPlaying && !Prepared;
        public void Prepare() { Prepared = true; isPlaying = false; Finished = false; }
        public void Play() { Prepared = false; isPlaying = true; }
        public void Finish() { isPlaying = false; Finished = true; }
    }

    [Fact]
    public void TheStagePlaysItsClipsInOrderAndStopsAfterTheLast()
    {
        var a = new Clip();
        var b = new Clip();
        var stage = new TestClipIncludeStage(new IAnimateClip[] { a, b });
        stage.Init();
        Assert.True(a.Prepared && b.Prepared);
        stage.Enter();
        Assert.True(a.isPlaying);
        Assert.True(stage.MoveForward());
        Assert.True(a.Finished);
        Assert.True(stage.MoveForward());
        Assert.True(b.isPlaying);
        b.Finish();
        Assert.False(stage.MoveForward());
        Assert.Equal(1, stage.AnimateIndex);
    }
}
