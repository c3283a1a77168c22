/*
 * Runs the video export dialog. Three toggle-based providers supply the frame size, frame rate and
 * container format, and a fourth holds the save path in a text field. Changing any child toggle
 * schedules a rebuild of the default file name from those choices. Pressing the output button
 * raises beforeVideoRendering, gets a manager from EditorUtil.RenderVideo and hides the window.
 * The manager's finish callback then reshows the window, reports the file and raises
 * afterVideoRendering. CreateConfig turns the providers' choices into a VideoOutputConfig.
 */
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using TalbevikCor.Win32;
using RenderHeads.Media.AVProMovieCapture;
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// display the vidoe capture window for render the video in the scene
/// </summary>
public class VideoOutputWindow : IVisionWindow
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the window wakes and after it is
    /// destroyed.
    /// </summary>
    internal static VideoOutputWindow singleton;


    [SerializeField] private VideoOutputWindowFormatProvider format;
    [SerializeField] private VideoOutputWindowFPSProvider fps;
    [SerializeField] private VideoOutputWindowOutputInfoProvider info;
    [SerializeField] private VideoOutputWindowResolutionProvider resolution;
    [SerializeField] private Button Close;
    [SerializeField] private Button Cancel;
    [SerializeField] private Button OutputButton;

    [HideInInspector] public UnityEvent beforeVideoRendering = new UnityEvent();
    [HideInInspector] public UnityEvent afterVideoRendering = new UnityEvent();

    /// <summary>
    /// When false, toggle changes no longer regenerate the save path, so a path the user typed or
    /// browsed is kept.
    /// </summary>
    [SerializeField] private bool dirtyCheck = true;
    private bool isvaluechanged;
    public VideoOutputManager Manager { get; private set; }

    private void Awake()
    {
        singleton = this;
    }

    /// <summary>
    /// Order matters: info.SetParent fills the path field from the providers' current choices, and
    /// only then is the window hidden with Deactive.
    /// </summary>
    protected override void Start()
    {
        foreach (Toggle toggle in GetComponentsInChildren<Toggle>())
            toggle.onValueChanged.AddListener(togglevaluechanged);
        base.Start();
        info.SetParent(this);
        RegisterEvent();
        Deactive();
        SetTitle("视频发布");
    }

    /// <summary>
    /// The flag set by the delayed toggle handler is consumed here, so the path is rebuilt at most
    /// once per frame. The window also closes itself whenever the editor view is in any state other
    /// than None.
    /// </summary>
    private void Update()
    {
        if (isvaluechanged)
        {
            isvaluechanged = false;
            SetDefaultSaveLocation();
        }
        if (EditorViewManager.ViewState != EditorViewState.None)
            CloseWindow();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EditorViewManager.SetButtonStateDirty();
    }

    /// <summary>
    /// The flag is set 0.25 seconds after the change, not at once. The argument is ignored, so
    /// turning a toggle off counts too.
    /// </summary>
    private void togglevaluechanged(bool arg0)
    {
        TalbevikCor.Unity.CoroutineHelper.DoInLater(() =>
        {
            if (dirtyCheck == true)
                isvaluechanged = true;
        }, 0.25f);
    }

    /// <summary>
    /// Always requests a Custom resolution with explicit width and height, so presets arrive here
    /// as sizes. Audio is fixed to mp3. checkFilePath runs before outputDir is read because it may
    /// rewrite the path field.
    /// </summary>
    internal VideoOutputConfig CreateConfig()
    {
        VideoOutputConfig config = new VideoOutputConfig()
        {
            resolution = CaptureBase.Resolution.Custom,
        };
        Vector2Int wh = resolution.GetVideoSize();
        config.Width = wh.x;
        config.Height = wh.y;
        config.audioType = audioType.mp3;
        config.frameRate = fps.GetFrameRate();
        // The capture treats the end point as reached once Player stops playing.
        config.endPointChecker = checkRendererFinished;
        checkFilePath();
        config.outputDir = info.GetSaveLocation();
        config.videoType = format.GetVideoFormat();
        return config;
    }

    /// <summary>
    /// If the directory cannot be checked or created, the user is told and the path is replaced by
    /// the Desktop default. The format's extension is then appended if missing. Both sides are
    /// lowercased for the comparison, so if the format name lowercases to avi, 'D:\v\clip.AVI' is
    /// kept and 'D:\v\clip' becomes 'D:\v\clip.avi'.
    /// </summary>
    internal void checkFilePath()
    {
        //确认目标路径的合法性
        string str = info.GetSaveLocation();
        try
        {
            var file = new FileInfo(str);
            if (file.Directory.Exists == false)
                file.Directory.Create();
        }
        catch (Exception dex)
        {
            TalbevikCor.WindowsForm.MessageBox.ShowOnTopMost("保存路径不合法," + dex.Message + ",已经设为默认位置", "输出视频路径有误");
            str = SetDefaultSaveLocation();
        }

        //确保正确的拓展名
        string pathExtension = ("." + getVideoType().ToString()).ToLower();

        if (!str.ToLower().EndsWith(pathExtension))
        {
            str += pathExtension;
            info.SetSaveLocation(str);
        }
    }

    /// <summary>
    /// The name is the project name, a space, width x height, '@', the frame-rate enum's integer
    /// value, 'fps.' and the lowercased format name. For a project 'demo' at 1280x720 it starts
    /// 'demo 1280x720@'. The file is placed on the Desktop, written into the path field and
    /// returned.
    /// </summary>
    internal string SetDefaultSaveLocation()
    {
        Vector2Int size = resolution.GetVideoSize();
        string fn = $"{GetFileName()} {size.x}x{size.y}@{(int)fps.GetFrameRate()}fps.{getVideoType().ToString().ToLower()}";
        string str = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fn);
        info.SetSaveLocation(str);
        return str;
    }

    /// <summary>
    /// Uses the saved scene file's name without its extension, or a fixed placeholder name when the
    /// project has no save file name.
    /// </summary>
    private object GetFileName()
    {
        if (!string.IsNullOrEmpty(ProjectSaver.ProjectSceneSaveFileName))
            return System.IO.Path.GetFileNameWithoutExtension(ProjectSaver.ProjectSceneSaveFileName);
        else return "未命名工程";
    }

    private VideoFormat getVideoType()
    {
        return format.GetVideoFormat();
    }

    private bool checkRendererFinished()
    {
        return !Player.isPlaying;
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    private void RegisterEvent()
    {
        Close.onClick.AddListener(CloseWindow);
        Cancel.onClick.AddListener(CloseWindow);
        OutputButton.onClick.AddListener(TryoutputFile);
    }

    /// <summary>
    /// The finish callback is assigned after RenderVideo returns, so it is attached to the manager
    /// that call hands back.
    /// </summary>
    private void TryoutputFile()
    {
        beforeVideoRendering.Invoke();
        Manager = EditorUtil.RenderVideo();
        Manager.OnRenderFinished = onFinishedRenderer;
        Deactive();
    }

    /// <summary>
    /// explorer.exe is started with /select so the folder opens with the captured file highlighted.
    /// Any exception in the message or the launch leads to a second message that only states the
    /// path. afterVideoRendering fires after either branch.
    /// </summary>
    private void onFinishedRenderer()
    {
        Active();
        var result = Manager.GetResult();
        try
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("输出完成, 视频在 " + result?.captureFile);
            ProcessStartInfo info = new ProcessStartInfo("explorer.exe");
            info.Arguments = "/select,\"" + result.captureFile + "\"";
            Process.Start(info);
        }
        catch
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("由于(未知)原因, 无法打开桌面. \n输出完成, 视频在\n " + result?.captureFile);
        }
        afterVideoRendering.Invoke();
    }

    private void CloseWindow()
    {
        Deactive();
    }
}
