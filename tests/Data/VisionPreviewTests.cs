/*
 * Runs a two-keyframe preview as a coroutine on a throwaway component and checks, through one
 * shared log, the order in which keyframes and their clips pass through each stage. The nested
 * Clip and Frame subclasses do nothing but append to that log, so the final list is the exact
 * order in which the preview called them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vision.Data;
using Xunit;

public class VisionPreviewTests
{
    /// <summary>
    /// A clip whose three stages each log, where PlayLoop logs on both sides of a yielded frame, so
    /// "played" proves the preview resumed the loop before calling Quit.
    /// </summary>
    private class Clip : PostureClip
    {
        private readonly string name;
        private readonly List<string> log;
        public Clip(string name, List<string> log) { this.name = name; this.log = log; }
        protected override IEnumerator GetReady() { log.Add(name + " ready"); yield return null; }
        protected override IEnumerator PlayLoop() { log.Add(name + " play"); yield return null; log.Add(name + " played"); }
        protected override IEnumerator Quit() { log.Add(name + " quit"); yield break; }
    }

    /// <summary>
    /// A keyframe that hands back the clips it was built with and logs when it is entered.
    /// </summary>
    private class Frame : PostureData
    {
        private readonly PostureClip[] clips;
        private readonly List<string> log;
        private readonly string name;
        public Frame(string name, List<string> log, params PostureClip[] clips) { this.name = name; this.log = log; this.clips = clips; }
        protected override PostureClip[] Clips => clips;
        protected override IEnumerator WaitEnterFrame() { log.Add(name + " enter"); yield return null; }
    }

    /// <summary>
    /// An empty component that exists only to host StartCoroutine.
    /// </summary>
    private class Runner : MonoBehaviour { }

    [Fact]
    public void APreviewPlaysEachKeyframesClipsThroughTheirStagesInOrder()
    {
        var log = new List<string>();
        var preview = VisionPreview.Build(
            new Frame("k1", log, new Clip("a", log), new Clip("b", log)),
            new Frame("k2", log));
        var runner = new GameObject("runner").AddComponent<Runner>();
        bool finished = false;
        runner.StartCoroutine(Wrap(preview.AsyncRunPlayAction(), () => finished = true));
        // Steps at most 30 frames of 0.02 s and stops early once the wrapped coroutine has reached
        // its end.
        for (int i = 0; i < 30 && !finished; i++) EngineLoop.RunFrame(0.02f);

        Assert.True(finished);
        // A keyframe is entered before its clips run, and each clip quits before the next one gets
        // ready; k2 has no clips, so only its entry appears.
        Assert.Equal(new[] { "k1 enter", "a ready", "a play", "a played", "a quit", "b ready", "b play", "b played", "b quit", "k2 enter" }, log);
        Object.DestroyImmediate(runner.gameObject);
    }

    /// <summary>
    /// Yields the inner enumerator as a nested coroutine, so done runs only after the whole preview
    /// has finished.
    /// </summary>
    private static IEnumerator Wrap(IEnumerator inner, System.Action done)
    {
        yield return inner;
        done();
    }
}
