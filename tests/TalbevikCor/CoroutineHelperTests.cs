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
    public void JobsRunOnTheNextFrameInOrderAndDelayedOnesWaitTheirTime()
    {
        var log = new List<string>();
        CoroutineHelper.DoInLater(() => log.Add("later"), 0.5f);
        CoroutineHelper.PushJob(() => log.Add("one"));
        CoroutineHelper.PushJob(() => log.Add("two"));
        Assert.Empty(log);

        EngineLoop.RunFrame(0.1f);
        Assert.Equal(new[] { "one", "two" }, log);
        EngineLoop.RunFrame(0.1f);
        Assert.Equal(2, log.Count);

        EngineLoop.RunUntil(() => log.Count == 3, 20, 0.1f);
        Assert.Equal("later", log[2]);
    }
}
