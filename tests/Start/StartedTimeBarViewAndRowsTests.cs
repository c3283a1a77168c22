using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The started editor's time bar, the view's render target and the timelines' row layout, used as a user does.
public class StartedTimeBarViewAndRowsTests
{
    // 5 typed into the time bar's length field (Return ends it): the output captures 5 s at 25 fps, and its progress
    // window tells the render's progress meanwhile.
    [Fact]
    public void TheLengthTypedInTheTimeBarIsTheOutputsLength()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "timebar_" + Path.GetRandomFileName())).FullName;
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "00:00:30", "00:00:05", "progress shown", "125 frames captured" },
                StartTests.InOwnDomain<Probe>(probe => probe.TimeBarLength(Path.Combine(dir, "out.mp4"))));
        }
        finally { Directory.Delete(dir, true); }
    }

    // The view renders at its own size until its dropdown chooses 450P; two audio clips at one time make two rows, stacked
    // by their height, scrolled to their end by the scrollbar.
    [Fact]
    public void TheViewsDropdownSetsItsRenderSizeAndTheRowsStackAndScroll()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "timebar_" + Path.GetRandomFileName())).FullName;
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "1920x1080", "800x450 (800.00, 450.00)", "rows at -100 -200", "rows at 20 -80" },
                StartTests.InOwnDomain<Probe>(probe => probe.ViewAndRows(dir)));
        }
        finally { Directory.Delete(dir, true); }
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] TimeBarLength(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            var timeBar = UnityEngine.Object.FindObjectOfType<TimeAndTimeScaleController>();
            seen.Add(timeBar.totalTimeText.text);
            timeBar.TimeTextInputfield.OnPointerClick(UiKit.Pointer());
            timeBar.TimeTextInputfield.text = "5";
            Input.SetKey(KeyCode.Return, true);
            Frames(1);
            Input.SetKey(KeyCode.Return, false);
            Frames(3);
            seen.Add(timeBar.TimeTextInputfield.text);
            if (error != null) return new[] { error };

            UnityEngine.Object.FindObjectsOfType<EditorViewEntryToggle>().Single(e => e.Profile.ActiveCallback == "setEnableOutput").GetComponent<Toggle>().isOn = true;
            var window = (VideoOutputWindow)UiKit.Get(typeof(VideoOutputWindow), "singleton");
            ((InputField)UiKit.Get(UiKit.Get(window, "info"), "fileDirInputField")).text = file;
            ((Button)UiKit.Get(window, "OutputButton")).OnPointerClick(UiKit.Pointer());
            // the window's own end shows a WinForms message box, which would wait for a click
            bool finished = false, progress = false;
            window.Manager.OnRenderFinished = () => finished = true;
            var log = (Text)UiKit.Get(VideoOutputProgressWindow.instance, "logText");
            for (var until = DateTime.Now.AddSeconds(60); !finished && DateTime.Now < until; System.Threading.Thread.Sleep(1))
            {
                EngineLoop.RunFrame(1 / 30f);
                progress |= log.text.StartsWith("视频渲染中");
            }
            if (progress) seen.Add("progress shown");
            var capture = Camera.main.GetComponent<VisionVideoCapturePro>();
            File.Delete(capture.LastFilePath);
            seen.Add(capture.NumEncodedFrames + " frames captured");
            // (the mix logs its list as an error)
            return seen.ToArray();
        }

        public string[] ViewAndRows(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            var view = UnityEngine.Object.FindObjectOfType<VisionEditorCameraView>();
            seen.Add(Camera.main.targetTexture.width + "x" + Camera.main.targetTexture.height);
            ((Dropdown)UiKit.Get(view, "resolutionOptions")).value = 1;
            Frames(2);
            seen.Add(Camera.main.targetTexture.width + "x" + Camera.main.targetTexture.height + " " + SceneMainRectToCamera.ScreenSize);

            foreach (var name in new[] { "a", "b" })
            {
                File.WriteAllBytes(Path.Combine(dir, name + ".wav"), AudioFileImportTests.Wav(8000, 16000));
                UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Path.Combine(dir, name + ".wav"));
            }
            // the file reads run beside the frames
            UiKit.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TimelineContentClip>().Length == 2);
            var layout = UnityEngine.Object.FindObjectOfType<AutoHeightLayout>();
            Rows(layout);
            // the scrollbar, under the pointer, dragged to its end
            Input.mousePosition = new Vector3(500, 50, 0);
            Input.SetMouseButton(0, true);
            ((Scrollbar)UiKit.Get(layout, "slider")).value = 1;
            Frames(10);
            Input.SetMouseButton(0, false);
            Rows(layout);
            return error == null ? seen.ToArray() : new[] { error };
        }

        void Rows(AutoHeightLayout layout)
        {
            Frames(60);
            seen.Add("rows at " + string.Join(" ", layout.GetComponentsInChildren<AutoHeightLayoutClips>().Select(row => Math.Round(row.Position))));
        }
    }
}
