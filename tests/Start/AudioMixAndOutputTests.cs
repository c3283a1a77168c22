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

    // A 5 s project with two audio clips, output at the window's default 768x576, 25 fps.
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
            StartWithUnmadeObjects();
            UiKit.Call(Vision.MovieDirector.Editor.Project, "SetLoopBgm", false);
            backgroundMusicUtility.AddBgm(Wav(dir, "a", 2));
            backgroundMusicUtility.AddBgm(Wav(dir, "b", 3));
            Player.Time.time = 10;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "c", 1));
            for (int i = 0; i < 30; i++) EngineLoop.RunFrame(1 / 30f);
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
            StartWithUnmadeObjects();
            // the video output window with its providers, its progress window, the capture on the main camera
            var window = UiKit.Add<VideoOutputWindow>("video output");
            var parts = new GameObject("providers");
            parts.SetActive(false);
            foreach (var b in new[] { "Close", "Cancel", "OutputButton" }) UiKit.Set(window, b, UiKit.Add<Button>(b, parts));
            var format = parts.AddComponent<VideoOutputWindowFormatProvider>();
            UiKit.Set(format, "formats", new[] { new VideoOutputWindowFormatProvider.formatToggle(VideoFormat.Mp4) { toggle = UiKit.Add<Toggle>("mp4", parts) } });
            UiKit.Set(window, "format", format);
            UiKit.Set(window, "fps", parts.AddComponent<VideoOutputWindowFPSProvider>());
            UiKit.Set(UiKit.Get(window, "fps"), "FPSs", new VideoOutputWindowFPSProvider.frameRateToggle[0]);
            UiKit.Set(window, "resolution", parts.AddComponent<VideoOutputWindowResolutionProvider>());
            UiKit.Set(UiKit.Get(window, "resolution"), "toggles", new VideoOutputWindowResolutionProvider.resolutionToggle[0]);
            UiKit.Set(window, "info", parts.AddComponent<VideoOutputWindowOutputInfoProvider>());
            var path = Jobs5.Kit.Put<InputField>((Component)UiKit.Get(window, "info"), "fileDirInputField");
            Jobs5.Kit.Put<Text>(window, "titleText");
            var progress = UiKit.Add<VideoOutputProgressWindow>("progress");
            foreach (var (field, type) in new[] { ("progressSlider", typeof(Slider)), ("cancelButton", typeof(Button)), ("okButton", typeof(Button)), ("logText", typeof(Text)) })
                UiKit.Set(progress, field, new GameObject(field, typeof(RectTransform), type).GetComponent(type));
            var capture = Camera.main.gameObject.AddComponent<VisionVideoCapturePro>();
            UiKit.Set(capture, "_cameras", new[] { new RendererCamera { camera = Camera.main } });

            Player.CaptureMaxLength = 5;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "a", 2));
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(1 / 30f);
            Player.Time.time = 2;
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Wav(dir, "b", 3));
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(1 / 30f);
            path.text = Path.Combine(dir, "out.mp4");
            ((Button)UiKit.Get(window, "OutputButton")).onClick.Invoke();
            // the window's own end shows a WinForms message box, which would wait for a click
            bool finished = false;
            window.Manager.OnRenderFinished = () => finished = true;
            for (var until = DateTime.Now.AddSeconds(60); !finished && DateTime.Now < until; System.Threading.Thread.Sleep(1)) EngineLoop.RunFrame(1 / 30f);
            File.Delete(capture.LastFilePath);

            var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -count_frames -show_entries stream=codec_type,width,height,r_frame_rate,nb_read_frames -of csv=p=0 \"" + path.text + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var streams = probe.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return new[] { capture.NumEncodedFrames + " frames captured" }.Concat(streams.Select(s => s.StartsWith("audio") ? "audio" : s)).ToArray();
        }

        // the started editor, and what its scenes hold but the start does not make yet: the progress bar,
        // the timeline panel with a content row, the background-music panels (inactive)
        void StartWithUnmadeObjects()
        {
            VisionStart.SetUp();
            Frames(90);
            var held = new GameObject("not made by the start");
            held.SetActive(false);
            var bar = UiKit.Add<VisionProgressBar>("progress bar", held);
            foreach (var (field, type) in new[] { ("cancel", typeof(Button)), ("progress", typeof(Slider)), ("title", typeof(Text)), ("message", typeof(Text)) })
                UiKit.Set(bar, field, new GameObject(field, typeof(RectTransform), type).GetComponent(type));
            UiKit.Set(typeof(VisionProgressBar), "singleton", bar);
            var row = Jobs4.Jobs4Kit.ContentRowPrefab();
            UiKit.Set(UiKit.Get(row, "ds"), "prefab", UiKit.Add<TimelineContentClip>("clip", row.gameObject));
            Jobs4.Jobs4Kit.TimelinePanel(row);
            var u = typeof(backgroundMusicUtility);
            UiKit.Set(u, "setting", UiKit.Add<backgroundMusicSetting>("setting", held));
            UiKit.Set(u, "floatBar", UiKit.Add<backgroundMusicFloatingBar>("bar", held));
            UiKit.Set(u, "listPanel", UiKit.Add<backgroundMusicList>("list", held));
            UiKit.Set(u, "floatButton", UiKit.Add<backgroundMusicQuickButton>("button", held));
        }

        static string Wav(string dir, string name, int seconds)
        {
            string file = Path.Combine(dir, name + ".wav");
            File.WriteAllBytes(file, AudioFileImportTests.Wav(8000, 8000 * seconds));
            return file;
        }
    }
}
