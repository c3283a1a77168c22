/*
 * Makes a speech-audio project file from a synthesis result through reflection, then checks its
 * clip timing, its generated name, the voice copy kept in the work cache, and that the text, voice
 * key and end time survive a save followed by a fresh read.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSAudioFileTests
{
    [Fact]
    public void ASynthesisedVoiceBecomesAClipAsLongAsItsAudioAndKeepsItsVoiceWithTheProject()
    {
        using (var ws = new TempWorkCache())
        {
            var voice = Path.Combine(ws.Dir, "voice.wav");
            File.WriteAllBytes(voice, new byte[] { 82, 73, 70, 70, 1, 2, 3, 4 });
            // 22050 × 5 samples at 44100 Hz is 2.5 s, so a clip placed at 3 s ends at 5.5.
            var res = new TTSMixerResult { localFile = voice, Content = "你好", Audio = AudioClip.Create("voice", 22050 * 5, 1, 44100, false) };
            var type = UiKit.Type("Audio_TTS_File");

            var file = UiKit.Call(type, "CreateFrom", res, 3f);
            var clip = (TTSAudioClip)UiKit.Get(file, "clip");
            Assert.Equal(3f, clip.start);
            Assert.Equal(5.5f, clip.end, 3);
            Assert.Equal("你好", clip.content);
            var name = ((Vision.MovieDirector.VisionFile)file).Name;
            Assert.StartsWith("tts_", name);
            // The name is the "tts_" prefix followed by 16 more characters.
            Assert.Equal(20, name.Length);
            // the voice is kept with the project under its md5 name, the file's one dependency
            var md5 = CryptographyUtil.GetMD5(voice);
            Assert.Equal(new[] { md5 }, UiKit.Call(file, "ListDependence"));
            Assert.True(File.Exists(Path.Combine(ws.Cache.Root.Path, "raw", md5 + ".wav")));

            // saved and read back: the text, the voice's key and the times
            var vf = (Vision.MovieDirector.VisionFile)file;
            vf.Flush();
            // CreateInstance with true allows a non-public constructor, leaving ReadFile alone to
            // fill the object from the saved path.
            var back = System.Activator.CreateInstance(type, true);
            UiKit.Call(back, "ReadFile", vf.Path);
            Assert.Equal("你好", UiKit.Get(back, "content"));
            Assert.Equal(md5, UiKit.Get(back, "sourceMD5"));
            Assert.Equal(5.5f, ((TTSAudioClip)UiKit.Get(back, "clip")).end, 3);
        }
    }
}
