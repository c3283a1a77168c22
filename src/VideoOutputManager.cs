/*
 * Renders the player's timeline to a video file. It records frames with a VisionVideoCapturePro
 * component, mixes the project's audio, and runs an ffmpeg executable to encode the final MP4.
 * CreateUtil or CheckState must supply a capture component before BeginRender, which configures it
 * and starts the BeginCapture coroutine. That coroutine overrides the player's speed, loop and
 * time, records until the config's end checker returns true, restores speed and loop, and then
 * runs mixing, encoding and completion in order unless KillCurrentRenderProcess set
 * renderSerialStoped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.IO;
using TalbevikCor.Win32;
using System.Diagnostics;
using Task = System.Threading.Tasks.Task;

public class VideoOutputManager : IDisposable
{
    VisionVideoCapturePro capture;
    Func<bool> checkFinish;

    public bool isCapturing
    {
        get
        {
            if (capture == null) return false;
            return capture.IsCapturing();
        }
    }

    VideoOutputResult result;

    public Action OnRenderFinished;
    /// <summary>
    /// Set by BeginCapture to a closure that raises that coroutine's local cancel flag. It is null
    /// until a render starts, hence the ?. in KillCurrentRenderProcess.
    /// </summary>
    Action killCurrentRenderThread;
    /// <summary>
    /// Once true, the steps after recording are skipped and the raw capture file is deleted
    /// instead.
    /// </summary>
    bool renderSerialStoped;

    /// <summary>
    /// Player time before rendering; the end of BeginCapture seeks back to it.
    /// </summary>
    float lastEditorTime;

    /// <summary>
    /// Returns null and sets error when no component is found or when its CheckCaptureState fails.
    /// On success, error stays empty.
    /// </summary>
    public static VideoOutputManager CreateUtil(out string error)
    {
        error = string.Empty;

        var found = GameObject.FindObjectOfType<VisionVideoCapturePro>();
        if (!found)
        {
            found = CreateCaptureInstance();
            if (!found)
            {
                error = "无法找到渲染组件,并且无法创建新的渲染实例";
                return null;
            }
        }
        string log;
        if (!found.CheckCaptureState(out log))
        {
            error = log;
            return null;
        }
        return new VideoOutputManager() { capture = found };
    }

    internal bool CheckState(out string log)
    {
        log = string.Empty;
        if (!capture)
        {
            capture = CreateCaptureInstance();
            if (!capture)
            {
                log = "无法找到渲染组件,并且无法创建新的渲染实例";
                return false;
            }

        }
        return capture.CheckCaptureState(out log);
    }

    static VisionVideoCapturePro CreateCaptureInstance()
    {
        return GameObject.FindObjectOfType<VisionVideoCapturePro>();
    }

    public VideoOutputResult GetResult()
    {
        return result;
    }
    /// <summary>
    /// Destroys the capture component only, not its GameObject.
    /// </summary>
    public void Dispose()
    {
        if (capture)
        {
            GameObject.Destroy(capture);
        }
    }


    public IEnumerator BeginRender(VideoOutputConfig config)
    {
        WaterMark.UpdateStatus();
        // Sets up capture that is not real-time, at config.frameRate and a custom size, as H.264
        // MP4 through Media Foundation, with _renderAntiAliasing at 4.
        capture._renderResolution = CaptureBase.Resolution.Custom;
        capture._renderSize = new Vector2(config.Width, config.Height);
        capture._frameRate = config.frameRate;
        capture._isRealTime = false;
        capture._autoFilenameExtension = "mp4";
        capture._useMediaFoundationH264 = true;
        capture._renderAntiAliasing = 4;
        checkFinish = config.endPointChecker;
        renderSerialStoped = false;
        capture.PrepareCapture();

        var t = BeginCapture(config);

        // The one enumerator is both started by CoroutineHelper and returned, so any extra
        // iteration advances that same state.
        CoroutineHelper.PushCoroutine(t);
        return t;
    }


    public void ClearGUIEtc()
    {
        VideoOutputProgressWindow.instance?.Deactive();
    }

    public void KillCurrentRenderProcess()
    {
        renderSerialStoped = true;
        killCurrentRenderThread?.Invoke();
    }


    IEnumerator BeginCapture(VideoOutputConfig config)
    {

        VideoOutputProgressWindow progresswindow = VideoOutputProgressWindow.instance;

        if (!progresswindow)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("无法实例化渲染窗口, 内容输出失败");
            yield break;
        }

        yield return new WaitForEndOfFrame();

        // Local cancel flag captured by the closure below; the recording loop checks it once per
        // frame.
        bool renderStoped = false;
        // Records whether the 2D editor was active, so StopCapturing re-enables the matching
        // editor.
        bool editor2dEnabled = PrepareCapturing();
        bool playerLoop = Player.Setting.Loop;
        float speed = Player.ElapseSpeed;

        // Recording runs at normal speed without looping. The saved values are put back once
        // recording finishes normally.
        Player.ElapseSpeed = 1;
        Player.Setting.Loop = false;

        this.killCurrentRenderThread =
            () =>
            {
                renderStoped = true;
            };

        progresswindow.onCancelClick = killCurrentRenderThread;

        progresswindow.UpdateProgress(0, true);
        yield return new WaitForEndOfFrame();

        progresswindow.UpdateText("请稍后, 检查中");

        progresswindow.Active();
        // Seeks to zero, then waits one real second before capture starts and playback resumes.
        Player.Seek(0);

        // in time
        yield return new WaitForSeconds(1);

        capture.StartCapture();
        Player.Resume(false);

        while (!checkFinish())
        {
            yield return new WaitForEndOfFrame();

            // On cancel, this path stops capture, deletes the raw file and closes the window, and
            // the coroutine ends here, so none of the later steps run.
            if (renderStoped)
            {
                StopCapturing(editor2dEnabled);
                File.Delete(capture.LastFilePath);
                TalbevikCor.Win32.MessageBox.ShowTopMost("用户取消");
                VideoOutputProgressWindow.instance?.Deactive();

                yield break;
            }
        }
        StopCapturing(editor2dEnabled);

        Player.ElapseSpeed = speed;
        Player.Setting.Loop = playerLoop;

        TalbevikDebug.LogEditor("video render stoped. Ka", TalbevikDebugLogType.Normal_5);

        // Mixing must finish first, because encodeVideo reads the mixed wav from Temp/mxaudio.wav.
        if (!renderSerialStoped)
        {
            // mixing audios
            yield return
                mixingAudioProjIfPossible();

        }
        else
        {
            if (File.Exists(capture.LastFilePath))
                File.Delete(capture.LastFilePath);
        }

        if (!renderSerialStoped)
        {
            IEnumerator encode = encodeVideo(capture.LastFilePath, config, capture);
            yield return encode;
        }
        else
        {
            if (File.Exists(capture.LastFilePath))
                File.Delete(capture.LastFilePath);

        }


        if (!renderSerialStoped)
        {
            // By now config.outputDir may hold the renamed path that encodeVideo wrote back, and
            // that path becomes result.captureFile.
            OnCaptureDone(config);
        }
        else
        {
            if (File.Exists(capture.LastFilePath))
                File.Delete(capture.LastFilePath);
        }
        VideoOutputProgressWindow.instance?.Deactive();
        Player.Seek(lastEditorTime);
    }

    IEnumerator mixingAudioProjIfPossible()
    {
        yield return new WaitForEndOfFrame();

        yield return AudioMixerUtil.MixProjAudiosAsync();
    }

    private void OnCaptureDone(VideoOutputConfig config)
    {

        result.isFinished = true;
        result.hasError = false;
        result.error = string.Empty;
        result.captureFile = config.outputDir;

        this.OnRenderFinished?.Invoke();
    }

    /// <summary>
    /// Resets result, records the start time, saves and zeroes the player time, and switches the 2D
    /// editor to render mode. It returns whether the 2D editor was active beforehand.
    /// </summary>
    bool PrepareCapturing()
    {
        this.result = new VideoOutputResult()
        {
            isFinished = false,
            error = string.Empty,
            hasError = false,
            captureFile = string.Empty
        };

        VideoOutputProgressWindow.StartTime = DateTime.Now;


        lastEditorTime = Player.Time.time;
        Player.Time.time = 0;

        Player.Seek(0);

        var result = VAEditor2D.Activated;
        VAEditor2D.SetRenderMode();

        return result;
    }

    void StopCapturing(bool editor2dEnabled)
    {
        capture.StopCapture(false);
        Player.Stop();

        // Re-enables the 3D editor if the 2D one was not active before capture; otherwise it
        // re-enables the 2D editor.
        if (!editor2dEnabled)
        {
            VAEditor.Enable();
            return;
        }

        VAEditor2D.Enable();
    }

    IEnumerator encodeVideo(string videoFile, VideoOutputConfig conf, VisionVideoCapturePro capture)
    {
        yield return null;

        // The thread count goes to ffmpeg twice, once before -i as an input option and once as an
        // output option.
        int encode_t = 3;
        /* 检查输入 */
        string videoinput = videoFile;
        string videooutput = conf.outputDir;
        string videoExt = "." + conf.videoType.ToString().ToLower();
        if (!System.IO.File.Exists(videoinput))
        {

            TalbevikDebug.LogError("输入视频源文件不存在");
            yield break;
        }
        // Forces the extension from the lower-cased videoType name. Example: a type named Mp4
        // turns out.avi into out.mp4.
        if (!videooutput.EndsWith(videoExt))
        {
            videooutput = System.IO.Path.ChangeExtension(videooutput, videoExt);
        }
        // If that name is taken, a free "name (n)" variant is chosen and written back to
        // conf.outputDir.
        CheckAndConfirmOutputFile(ref videooutput);

        conf.outputDir = videooutput;
        // ffmpeg writes to a uniquely named temp file under DocumentRoot, which is moved to the
        // output path only after the process exits.
        var tmpMp4 = @"Temp\" + UidGenerator.GetShortId() + ".mp4";
        tmpMp4 = System.IO.Path.Combine(Storage.DocumentRoot, tmpMp4);

        /***
		* audio取绝对路径
		* */
        string audioInput = string.Empty;

        var temaudiopath = new FileInfo("Temp/mxaudio.wav");
        // With a non-empty mixed wav, video is mapped from input 0 and audio from input 1, and
        // -shortest trims the result to the shorter stream. Otherwise only the video is
        // re-encoded. Both branches produce yuv420p H.264.
        if (temaudiopath.Exists && temaudiopath.Length > 0)
        {
            var audioabspath = temaudiopath.FullName;
            audioInput = string.Format("-threads {0} -i \"{1}\" -i \"{2}\" -map 0:v -map 1:a -pix_fmt yuv420p -c:v libx264 -f mp4 -threads {3} -shortest \"{4}\"", encode_t, videoinput, audioabspath, encode_t, tmpMp4);
        }
        else
        {
            audioInput = string.Format("-threads {0} -i \"{1}\" -pix_fmt yuv420p -c:v libx264 -f mp4 -threads {2} \"{3}\"", encode_t, videoinput, encode_t, tmpMp4);
        }


        var ffmpeg = new FileInfo("Managed/ffmpeg.exe");
        ProcessStartInfo psi = new ProcessStartInfo();
        psi.FileName = ffmpeg.FullName;
        psi.Arguments = audioInput;
        psi.UseShellExecute = false;
        psi.CreateNoWindow = true;
        psi.RedirectStandardError = true;


        string ffmpeglog = string.Empty;

        try
        {
            var tmpFile = new FileInfo(tmpMp4);
            if (!tmpFile.Directory.Exists)
            {
                tmpFile.Directory.Create();
            }
        } catch
        {
            TalbevikDebug.LogError("检测临时文件夹出错");
        }

        Process p = Process.Start(psi);

        // A background task keeps only the latest stderr line from ffmpeg, and the loop below
        // parses the frame count from that line.
        Task.Run(() =>
        {
            while (!p.HasExited)
            {
                ffmpeglog = p.StandardError.ReadLine();
            }
        });

        var encoded = capture.NumEncodedFrames;

        while (!p.HasExited)
        {
            if (!string.IsNullOrEmpty(ffmpeglog))
            {
                // Progress is the number between "frame=" and "fps=" divided by the captured frame
                // count. Example: "frame= 150 fps=" with 600 encoded frames shows 25.00%.
                if (Int32.TryParse(VisionHelper.Between(ffmpeglog, "frame=", "fps=").Trim(), out var frame))
                {
                    var normal = ((float)frame / (float)encoded);
                    VideoOutputProgressWindow.instance.UpdateProgress(normal, true);
                    VideoOutputProgressWindow.instance.UpdateText($"视频编码中：{(normal * 100).ToString("F")}%,请稍后");
                }
            }
            yield return new WaitForEndOfFrame();
        }

        if (File.Exists(videooutput))
        {
            File.Delete(videooutput);

            Debug.LogWarning("覆盖原有输出的文件");
        }

        var mp4FileInfo = new FileInfo(tmpMp4);

        // If ffmpeg produced nothing, the raw capture is moved to the output path instead and an
        // error is logged.
        if (!mp4FileInfo.Exists || mp4FileInfo.Length == 0)
        {
            System.IO.File.Move(videoinput, videooutput);
            TalbevikDebug.LogError("Video File Render Error:" + videoinput);
            yield break;
        }

        string targetDir = Path.GetDirectoryName(videooutput);
        try
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }
        } catch
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("创建输出位置失败,文件内容暂存到" + tmpMp4 + ",如有需要请妥善管理");
        }

        System.IO.File.Move(tmpMp4, videooutput);

    }

    /// <summary>
    /// Counts up from " (0)" until a name is free. Example: if out.mp4 exists it becomes out
    /// (0).mp4, or out (1).mp4 if that one exists too.
    /// </summary>
    private void CheckAndConfirmOutputFile(ref string filename)
    {
        if (System.IO.File.Exists(filename))
        {
            string ext = System.IO.Path.GetExtension(filename);
            string nex = System.IO.Path.GetFileNameWithoutExtension(filename);
            string dir = System.IO.Path.GetDirectoryName(filename);
            int i = 0;
            do
            {
                string name = string.Format("{0} ({1})", nex, i);
                filename = System.IO.Path.Combine(dir, name);
                filename = filename + ext;
                i++;
            } while (System.IO.File.Exists(filename));
        }
    }
}

/// <summary>
/// PrepareCapturing resets this result and OnCaptureDone fills it; captureFile receives the final
/// output path.
/// </summary>
public class VideoOutputResult
{
    public bool isFinished { get; set; }
    public bool hasError { get; set; }
    public string error { get; set; }

    public string captureFile { get; set; }
}
