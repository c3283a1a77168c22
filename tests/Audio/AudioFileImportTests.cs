/*
 * Builds mono 16-bit PCM WAV bytes in memory and feeds them to AudioClipUtil. One test loads a
 * real WAV through the async loader, pumping the UI loop until the callback fires, then deletes
 * the file and expects the identical clip back from the cache. The other hands CreateAudio an .mp3
 * holding text and expects an answer with no clip.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AudioFileImportTests
{
    // a mono 16-bit PCM WAV file of the given rate and length
    internal static byte[] Wav(int rate, int samples)
    {
        using (var ms = new MemoryStream())
        using (var w = new BinaryWriter(ms))
        {
            // The header follows the RIFF layout: the RIFF size counts the 36 header bytes after
            // it plus the data at two bytes per sample, so 4000 samples give 8036.
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVE".ToCharArray());
            w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples * 2);
            for (int i = 0; i < samples; i++) w.Write((short)(i % 100 * 100));
            w.Flush();
            return ms.ToArray();
        }
    }

    [Fact]
    public void ALocalWavFileLoadsIntoAClipOnceAndIsThenServedFromTheCache()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
        File.WriteAllBytes(file, Wav(8000, 4000));
        try
        {
            AudioClip loaded = null;
            AudioClipUtil.LoadOrGetAudioAsync(file, c => loaded = c);
            UiKit.RunUntil(() => loaded != null);
            Assert.NotNull(loaded);
            // 4000 samples at 8000 Hz last 0.5 s.
            Assert.Equal(0.5f, loaded.length, 3);
            Assert.Equal((1, 8000), (loaded.channels, loaded.frequency));

            File.Delete(file);
            AudioClip again = null;
            AudioClipUtil.LoadOrGetAudioAsync(file, c => again = c);
            // There is no RunUntil before this assertion, so the second request must answer at
            // once from the cache, because the file it names is already deleted.
            Assert.Same(loaded, again);
        }
        finally
        {
            AudioClipUtil.Clear();
            File.Delete(file);
        }
    }

    [Fact]
    public void AFileThatFfmpegCannotConvertIsAnsweredWithoutAClip()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mp3");
        File.WriteAllText(file, "no audio");
        try
        {
            bool answered = false;
            VisionAudioClip created = null;
            AudioClipUtil.CreateAudio(file, c => { created = c; answered = true; });
            UiKit.RunUntil(() => answered);
            Assert.True(answered);
            Assert.Null(created);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
