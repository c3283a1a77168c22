using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class CoroutineHelperTests
{
    private int ticks;

    private IEnumerator CountEveryFrame()
    {
        while (true)
        {
            ticks++;
            yield return null;
        }
    }

    [Fact]
    public void AKilledCoroutineRunsNoMore()
    {
        var routine = CoroutineHelper.PushCoroutine(CountEveryFrame());
        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f);
        Assert.True(ticks >= 2);

        CoroutineHelper.Kill(routine);
        int atKill = ticks;
        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(atKill, ticks);
    }

    [Fact]
    public void JobsRunOnTheFrameLoopInOrderAndDelayedOnesWaitTheirTime()
    {
        var log = new List<string>();
        float pushedAt = Time.time, laterAt = -1;
        CoroutineHelper.DoInLater(() => { laterAt = Time.time; log.Add("later"); }, 0.5f);
        CoroutineHelper.PushJob(() => log.Add("one"));
        CoroutineHelper.PushJob(() => log.Add("two"));

        EngineLoop.RunFrame(0.1f);
        Assert.Equal(new[] { "one", "two" }, log);

        Assert.True(EngineLoop.RunUntil(() => log.Count == 3, 20, 0.1f));
        Assert.Equal("later", log[2]);
        Assert.True(laterAt - pushedAt >= 0.5f);
    }
}
