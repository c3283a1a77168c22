using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What a free user (nobody can sign in here) meets in the started editor: the output window's post-processing
// switch refused, the watermark on an output, and the remote video preview.
[Collection("UnityEngine loop")]
public class FreeUserOutputTests
{
    // The switch turned on is refused with the editor's message box and is off again, the effects with it; a 1 s output
    // shows the watermark; a subtitle row's tts button asks for a login.
    [Fact]
    public void AFreeUsersSwitchIsRefusedAndTheirOutputHasTheWatermark()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "暂无使用权限, 请获取专业版本", "switch off", "effects off", "watermark shown", "login window" },
                StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.FreeUserOutputJ30(dir)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    // Of two remote models, the one with a video of its name beside it shows the preview button, which opens the
    // preview window playing that video's address.
    [Fact]
    public void ARemoteItemWithAPreviewVideoOpensThePreviewWindowOnIt()
    {
        using (var server = new ResourceStandIn("fsv.0/家具/椅子.zip", "fsv.0/家具/椅子.mp4", "fsv.0/家具/桌子.zip"))
        {
            foreach (var library in new[] { "fsv.model", "model3d", "fsv.skybox" }) Directory.CreateDirectory(Path.Combine(server.Folder, library));
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "preview 椅子", "椅子 - 预览", server.Address + "files/fsv.0/家具/椅子.mp4" },
                StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.RemotePreviewJ30()));
        }
    }
}

public partial class StartTests
{
    public partial class StartProbe
    {
        public string[] FreeUserOutputJ30(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            UnityEngine.Object.FindObjectsOfType<EditorViewEntryToggle>().Single(e => e.Profile.ActiveCallback == "setEnableOutput").GetComponent<Toggle>().isOn = true;
            Frames(2);
            var window = (VideoOutputWindow)UiKit.Get(typeof(VideoOutputWindow), "singleton");
            var ae = window.GetComponentInChildren<PostProcessingEditorBuiltInToggle>().GetComponent<Toggle>();
            ae.OnPointerClick(UiKit.Pointer());
            Frames(2);
            var box = (MessageBox)UiKit.Get(typeof(MessageBox), "messageBoxInstance");
            if (box.gameObject.activeInHierarchy) seen.Add(((Text)UiKit.Get(box, "label")).text);
            if (!ae.isOn) seen.Add("switch off");
            if (!((Component)UiKit.Get(typeof(PostProcessingEditor), "editor")).gameObject.activeSelf) seen.Add("effects off");

            Player.CaptureMaxLength = 1;
            ((InputField)UiKit.Get(UiKit.Get(window, "info"), "fileDirInputField")).text = Path.Combine(dir, "out.mp4");
            ((Button)UiKit.Get(window, "OutputButton")).OnPointerClick(UiKit.Pointer());
            // the window's own end shows a WinForms message box, which would wait for a click
            bool finished = false;
            window.Manager.OnRenderFinished = () => finished = true;
            for (var until = DateTime.Now.AddSeconds(60); !finished && DateTime.Now < until; System.Threading.Thread.Sleep(1)) EngineLoop.RunFrame(1 / 30f);
            File.Delete(Camera.main.GetComponent<VisionVideoCapturePro>().LastFilePath);
            // the mixer's own note of its list
            if (error != null && error.StartsWith("url=app-storage:")) error = null;
            if (finished && WaterMark.singleton && WaterMark.singleton.gameObject.activeInHierarchy) seen.Add("watermark shown");
            // a subtitle row's tts button: its TTS panel asks for a login
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<FunctionButtons>(), "srt")).onClick.Invoke();
            ((Button)UiKit.Get(UiKit.Get(typeof(SubtitleEditorWindow), "I"), "CreateNewAtLast")).onClick.Invoke();
            Frames(3);
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<HiePropertties_SubtitleDrawerClip>(), "tts")).OnPointerClick(UiKit.Pointer());
            if (VisionGlobalCanvas.LoginWindow.gameObject.activeSelf && !VisionGlobalCanvas.TTSMixingPanel.gameObject.activeSelf) seen.Add("login window");
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] RemotePreviewJ30()
        {
            var panel = Remote<RemoteResourcePanel3DObjects>("objects");
            Until(() => Items(panel).Length == 2);
            Frames(2);
            Button preview = null;
            foreach (var item in Items(panel))
            {
                var button = (Button)UiKit.Get(item.GetComponentInChildren<RemoteResourceDownloadableDot>(), "previewButton");
                if (!button.gameObject.activeSelf) continue;
                preview = button;
                seen.Add("preview " + item.loadedAssetInfo.name);
            }
            preview.OnPointerClick(UiKit.Pointer());
            Frames(2);
            var window = VisionGlobalCanvas.VideoPreviewWindow;
            if (window.gameObject.activeInHierarchy) seen.Add(((Text)UiKit.Get(window, "titleText")).text);
            seen.Add(Uri.UnescapeDataString(window.player.url));
            return Frames(2) ? seen.ToArray() : new[] { error };
        }
    }
}
