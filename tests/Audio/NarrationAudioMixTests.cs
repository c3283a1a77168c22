/*
 * Builds the mixer's non-public built-in implementation by reflection, appends one narration that
 * exists and one that does not, and checks the one entry that results. The working directory is
 * switched to a fresh temp folder holding a Temp subfolder, because the copied file turns up under
 * that Temp folder. It is restored before the folder is deleted.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NarrationAudioMixTests
{
    [Fact]
    public void ANarrationIsCopiedToTempAsWavAndMixedOverItsClipSpanAndAMissingOneIsSkipped()
    {
        string before = Environment.CurrentDirectory;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Temp"));
        File.WriteAllBytes(Path.Combine(dir, "tts_ab12.mp3"), new byte[] { 1, 2, 3 });
        Environment.CurrentDirectory = dir;
        try
        {
            var type = typeof(AudioMixerUtil).GetNestedType("builtinAudioMixer", System.Reflection.BindingFlags.NonPublic);
            var mixer = (AudioMixer)Activator.CreateInstance(type, true);
            var clip = new TTSAudioClip { start = 2.5f, end = 6f, volume = 0.8f, fadein = 0.1f, fadeout = 0.3f, loop = false };
            UiKit.Call(mixer, "AppendSource", clip, Path.Combine(dir, "tts_ab12.mp3"));
            UiKit.Call(mixer, "AppendSource", clip, Path.Combine(dir, "gone.mp3"));

            // The missing file adds nothing, so the mixer enumerates exactly one entry; its
            // duration is end minus start, 6 - 2.5 = 3.5.
            var option = Assert.Single(mixer);
            Assert.Equal("tts_ab12.wav", option.filename);
            Assert.Equal(new[] { 2.5f, 6f, 3.5f, 0.8f, 0.1f, 0.3f }, new[] { option.start, option.end, option.duration, option.volume, option.fadein, option.fadeout });
            Assert.False(option.loop);
            // The .wav copy holds the source bytes unchanged; only the extension differs.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dir, "Temp", "tts_ab12.wav")));
        }
        finally
        {
            Environment.CurrentDirectory = before;
            Directory.Delete(dir, true);
        }
    }
}
