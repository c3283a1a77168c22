/*
 * Checks two paths through CoroutineHelper. A pushed coroutine advances with each engine frame
 * until it is killed. Jobs pushed from the test thread and from a worker thread run in push order
 * on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CoroutineHelperTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so this counter starts at 0 every time.
    /// </summary>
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
        // The check allows more than two steps, so it does not pin whether a first step runs at
        // push time.
        Assert.True(ticks >= 2);

        CoroutineHelper.Kill(routine);
        int atKill = ticks;
        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f);
        // Equality after two more frames shows the killed routine took no further step.
        Assert.Equal(atKill, ticks);
    }

    [Fact]
    public void JobsPushedFromAWorkerThreadRunOnTheFrameLoopInOrder()
    {
        var log = new List<string>();
        CoroutineHelper.PushJob(() => log.Add("warm"));
        System.Threading.Tasks.Task.Run(() =>
        {
            CoroutineHelper.PushJob(() => log.Add("one"));
            CoroutineHelper.PushJob(() => log.Add("two"));
        }).Wait();

        EngineLoop.RunFrame(0.02f);
        Assert.Equal(new[] { "warm", "one", "two" }, log);
    }
}
