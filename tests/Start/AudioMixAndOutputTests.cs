using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs that end at the programs and data of the program's folder (Managed/, Data_RT/), run from the
// started editor; the tests' folder holds them as the start's does.
public partial class StartTests
{
    // Background music 2 s and 3 s (not looped) and a 1 s clip put on the timeline at 10 s: the mix is the
    // 30 s silent track with sound where a piece plays.
    [Fact]
    public void TwoBackgroundMusicsAndATimelineClipMixIntoTempMxaudio()
    {
        Assert.Equal(new[] { "30 s", "1111100000" + "1000000000" + "0000000000" }, InScratch(dir => InOwnDomain<StartProbe>(probe => probe.Mix(dir))));
    }

    // A 5 s project with a model and two audio clips, output at the window's default 768x576, 25 fps.
    [Fact]
    public void AFiveSecondProjectOutputsAnMp4OfItsSizeFramesAndSound()
    {
        Assert.Equal(new[] { "125 frames captured", "video,768,576,25/1,125", "audio" }, InScratch(dir => InOwnDomain<StartProbe>(probe => probe.Output(dir))));
    }

    static string[] InScratch(Func<string, string[]> run)
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try { return run(dir); }
        finally { Directory.Delete(dir, true); }
    }

    public partial class StartProbe
    {
        public string[] Mix(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            UiKit.Call(Vision.MovieDirector.Editor.Project, "SetLoopBgm", false);
            backgroundMusicUtility.AddBgm(Wav(dir, "a", 2));
            backgroundMusicUtility.AddBgm(Wav(dir, "b", 3));
            Player.Time.time = 10;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "c", 1));
            // the conversions (ffmpeg) and file reads run beside the frames: until both musics and the clip are in
            UiKit.RunUntil(() => ((System.Collections.ICollection)UiKit.Get(typeof(backgroundMusicUtility), "loadedAudios")).Count == 2 && UnityEngine.Object.FindObjectOfType<AudioBehaviourLocalAudio>());
            TalbevikCor.Unity.CoroutineHelper.PushCoroutine((System.Collections.IEnumerator)UiKit.Call(typeof(AudioMixerUtil), "MixProjAudiosAsync"));
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(1 / 30f);

            // 44.1 kHz 16-bit stereo: is any sample of each second not zero
            byte[] wav = File.ReadAllBytes("Temp/mxaudio.wav");
            int data = Enumerable.Range(12, wav.Length).First(i => wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a') + 8;
            int second = 44100 * 4, seconds = (wav.Length - data) / second;
            var heard = Enumerable.Range(0, seconds).Select(s => Enumerable.Range(0, second / 2).Any(i => BitConverter.ToInt16(wav, data + s * second + i * 2) != 0) ? '1' : '0');
            return new[] { seconds + " s", string.Concat(heard) };
        }

        public string[] Output(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            // the editor views' output entry opens the video output window; the capture is on the main camera
            UnityEngine.Object.FindObjectsOfType<EditorViewEntryToggle>().Single(e => e.Profile.ActiveCallback == "setEnableOutput").GetComponent<Toggle>().isOn = true;
            var window = (VideoOutputWindow)UiKit.Get(typeof(VideoOutputWindow), "singleton");
            var capture = Camera.main.GetComponent<VisionVideoCapturePro>();
            Place("box", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n", Vector3.zero, Quaternion.identity);

            Player.CaptureMaxLength = 5;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "a", 2));
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(1 / 30f);
            Player.Time.time = 2;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "b", 3));
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(1 / 30f);
            string file = Path.Combine(dir, "out.mp4");
            ((InputField)UiKit.Get(UiKit.Get(window, "info"), "fileDirInputField")).text = file;
            ((Button)UiKit.Get(window, "OutputButton")).OnPointerClick(UiKit.Pointer());
            // the window's own end shows a WinForms message box, which would wait for a click
            bool finished = false;
            window.Manager.OnRenderFinished = () => finished = true;
            for (var until = DateTime.Now.AddSeconds(60); !finished && DateTime.Now < until; System.Threading.Thread.Sleep(1)) EngineLoop.RunFrame(1 / 30f);
            File.Delete(capture.LastFilePath);

            var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -count_frames -show_entries stream=codec_type,width,height,r_frame_rate,nb_read_frames -of csv=p=0 \"" + file + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var streams = probe.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return new[] { capture.NumEncodedFrames + " frames captured" }.Concat(streams.Select(s => s.StartsWith("audio") ? "audio" : s)).ToArray();
        }

        static string Wav(string dir, string name, int seconds)
        {
            string file = Path.Combine(dir, name + ".wav");
            File.WriteAllBytes(file, AudioFileImportTests.Wav(8000, 8000 * seconds));
            return file;
        }
    }
}
