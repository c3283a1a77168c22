using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AudioResourceTests
{
    static byte[] Wav(int rate, int samples)
    {
        using (var ms = new MemoryStream())
        using (var w = new BinaryWriter(ms))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2); w.Write(new byte[samples * 2]);
            w.Flush();
            return ms.ToArray();
        }
    }

    [Fact]
    public void AnAudioEntryReadFromItsMetaFileNamesTheSoundAndLoadsItsClip()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        try
        {
            var wav = Path.Combine(dir, "rain.wav");
            File.WriteAllBytes(wav, Wav(8000, 12000));
            File.WriteAllText(wav + ".meta", "{}");
            var entry = new ResourceContentAudio(new AudioInfo { Duration = TimeSpan.FromSeconds(1.5).Ticks }, new FileInfo(wav + ".meta"));
            Assert.Equal("rain", entry.Name);
            Assert.Equal(wav, entry.GetFilePath());
            Assert.Equal(new FileInfo(wav).Length, entry.Size);
            Assert.Equal(TimeSpan.FromSeconds(1.5), entry.Length);

            entry.audioType = AudioType.WAV;
            TalbevikCor.Unity.CoroutineHelper.PushCoroutine((IEnumerator)Jobs2Kit.Call(typeof(ResourceContentAudio), "PrepareAudio", entry));
            var watch = Stopwatch.StartNew();
            while (!entry.AudioClip && watch.ElapsedMilliseconds < 10000)
            {
                EngineLoop.RunFrame(0.02f);
                Thread.Sleep(5);
            }
            Assert.Equal(1.5f, entry.AudioClip.length, 3);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
