/*
 * The first test swaps the Chinese word list on the Data/Data resource for two entries and
 * restores it in finally. It expects an effect's name to come from its file name with the fx
 * prefix, the extension and trailing digits dropped, each remaining word translated and joined by
 * a space. The second test seeks a clip whose length is zero to 3 seconds and expects the particle
 * system's time to reach 3.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalbevikCor.Tools;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ParticleNameTests
{
    [Fact]
    public void AnEffectFileIsListedByItsTranslatedWordsWithoutPrefixOrDigits()
    {
        EditorAssets.Put();
        var data = UnityEngine.Resources.Load("Data/Data");
        var before = UiKit.Get(data, "Chinese");
        try
        {
            UiKit.Set(data, "Chinese", new List<WordsTranslate> { new WordsTranslate { Key = "fire", Words = "火焰" }, new WordsTranslate { Key = "ball", Words = "球" } });
            var effect = new ResourceContentParticleLocalBundle("/effects/fx_fire_ball02.unity3d");
            Assert.Equal("火焰 球", effect.DisplayName);
            Assert.Equal("/effects/fx_fire_ball02.unity3d", effect.Source);
            // smoke has no entry in the word list, so it stays as it is; the _3 suffix is dropped.
            Assert.Equal("smoke", new ResourceContentParticleLocalBundle("smoke_3.unity3d").DisplayName);
        }
        finally { UiKit.Set(data, "Chinese", before); }
    }

    [Fact]
    public void SeekingAnEffectWhoseClipHasNoLengthSimulatesTheTimePastItsStart()
    {
        var fx = new GameObject("fx");
        var child = new GameObject("particles");
        child.transform.SetParent(fx.transform);
        var system = child.AddComponent<ParticleSystem>();
        try
        {
            var effect = fx.AddComponent<SFXBehaviourParticleSystem>();
            UiKit.Call(effect, "SetReference", child);
            var clip = Activator.CreateInstance(UiKit.Type("ParticleClip"));
            UiKit.Set(clip, "start", 0f);
            UiKit.Set(clip, "length", 0f);
            UiKit.Set(clip, "end", 5f);
            UiKit.Set(effect, "m_Clip", clip);

            // Seek runs on a task so that a Seek that never returns fails after five seconds
            // instead of stalling the test run.
            var seek = Task.Run(() => UiKit.Call(effect, "Seek", 3f));
            Assert.True(seek.Wait(5000), "Seek did not return");
            Assert.Equal(3f, system.time);
        }
        finally { UnityEngine.Object.DestroyImmediate(fx); }
    }
}
