/*
 * Loads audio files into Unity AudioClips through UnityWebRequest, optionally caching them by
 * path, and converts between formats by running ffmpeg from Managed/ffmpeg.exe. The loading
 * methods pass the path to a request whose completion handler either calls the error action with
 * the request's error text or hands the decoded clip to the caller. Paths containing '+' are first
 * copied to a temporary file. Conversion comes in three forms: a coroutine that drives an editor
 * progress bar, a blocking call that polls the process, and CreateAudio, which converts to ogg on
 * a pool task and then loads the result. The static cache dictionary is the only shared state.
 */
using TalbevikCor.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public static class AudioClipUtil
{

    /// <summary>
    /// Cache for LoadOrGetAudioAsync, keyed by the exact location string, so two spellings of one
    /// path are cached separately.
    /// </summary>
    static Dictionary<string, AudioClip> loadedAudioClip = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Drops every cached reference and then forces a managed garbage collection; later
    /// LoadOrGetAudioAsync calls load again.
    /// </summary>
    public static void Clear()
    {
        loadedAudioClip.Clear();
        GC.Collect();
    }

    /// <summary>
    /// Adapts LoadAudioAsyncFixed to one callback taking a message and a clip: success passes an
    /// empty message with the clip, and failure passes the wrapped error text with a null clip.
    /// </summary>
    public static void LoadAudioClipAsync(string fileName, Action<string, AudioClip> callback)
    {
        LoadAudioAsyncFixed(fileName, clip => { callback.Invoke("", clip); }, (error) =>
        {
            callback.Invoke("加载音频错误:' " + error + " ' ", null);
        });
    }

    /// <summary>
    /// On a cache hit the callback runs synchronously with the stored clip. On a miss it runs
    /// later, after the load, and the clip is stored first. A failed load only logs through
    /// debugErrorDef and never invokes the callback.
    /// </summary>
    public static void LoadOrGetAudioAsync(string audioLocaltion, Action<AudioClip> callback)
    {
        if (loadedAudioClip.ContainsKey(audioLocaltion))
        {
            callback.Invoke(loadedAudioClip[audioLocaltion]);
        }
        else
        {
            LoadAudioAsyncFixed(audioLocaltion, (a) =>
            {
                // Two misses for the same location can both be in flight; this check keeps the
                // second completion from throwing on Add, and the indexer then stores the newest
                // clip.
                if (loadedAudioClip.ContainsKey(audioLocaltion) == false)
                {
                    loadedAudioClip.Add(audioLocaltion, null);
                }
                loadedAudioClip[audioLocaltion] = a;
                callback.Invoke(a);
            }, debugErrorDef);
        }
    }

    /// <summary>
    /// Same as LoadAudioAsyncFixed, with errors sent to the Unity console.
    /// </summary>
    public static void LoadAudioAsync(string audioLocaltion, Action<AudioClip> callback)
    {
        LoadAudioAsyncFixed(audioLocaltion, callback, debugErrorDef);
    }

    /// <summary>
    /// Takes the AudioType from VisionHelper.ComputeAudioType, starts the request and reports from
    /// its completed event. Failure is any of the HTTP flag, the network flag or a non-empty error
    /// string. Success delivers the clip 0.1 seconds later through CoroutineHelper.DoInLater.
    /// </summary>
    public static void LoadAudioAsyncFixed(string audioLocaltion, Action<AudioClip> callback, Action<string> onerror)
    {
        AudioType audioType = VisionHelper.ComputeAudioType(audioLocaltion);
        // A '+' anywhere in the location triggers the copy, not only one in the file name.
        if (audioLocaltion.Contains("+"))
        {
            //加密后无法正常读取用临时文件的方式
            string tempfile = Path.GetTempFileName();
            // Path.GetTempFileName has already created an empty file at this path, so the copy
            // lands on an existing file; the request then reads the copy instead of the original.
            Storage.Copy(audioLocaltion, tempfile, true);
            audioLocaltion = tempfile;
        }

        UnityWebRequest req = UnityWebRequestMultimedia.GetAudioClip(audioLocaltion, audioType);
        req.SendWebRequest().completed += (sao) =>
        {
            if (req.isHttpError || req.isNetworkError || !string.IsNullOrEmpty(req.error))
            {
                onerror(req.error);
            }
            else
            {
                TalbevikCor.Unity.CoroutineHelper.DoInLater(() => //出现过unity无法正常加载加密后的音频的错误
                    callback(DownloadHandlerAudioClip.GetContent(req))
                    , 0.1f);
            }
        };
    }

    /// <summary>
    /// Marked obsolete with the error flag, so any call site fails to compile. The body matches
    /// LoadAudioAsyncFixed except that the caller's AudioType is used as given.
    /// </summary>
    [Obsolete("AudioType可信度极低,请忽略此参数使用另一方法构建", true)]
    public static void LoadAudioAsync(string audioLocaltion, Action<AudioClip> callback, Action<string> onerror, AudioType type)
    {
        if (audioLocaltion.Contains("+")) //加密后无法正常读取用临时文件的方式
        {
            string tempfile = Path.GetTempFileName();
            Storage.Copy(audioLocaltion, tempfile, true);
            audioLocaltion = tempfile;
        }
        UnityWebRequest req = UnityWebRequestMultimedia.GetAudioClip(audioLocaltion, type);
        req.SendWebRequest().completed += (sao) =>
        {
            if (req.isHttpError || req.isNetworkError || !string.IsNullOrEmpty(req.error))
            {
                onerror(req.error);
            }
            else
            {
                TalbevikCor.Unity.CoroutineHelper.DoInLater(() => //出现过unity无法正常加载加密后的音频的错误
                    callback(DownloadHandlerAudioClip.GetContent(req))
                    , 0.1f);
            }
        };
    }

    /// <summary>
    /// Coroutine form of ConverterFileTo for the editor. Each frame it updates a progress bar from
    /// ffmpeg's stderr, and it waits up to 60 seconds of accumulated Time.deltaTime. An UNKNOWN
    /// target is refused with a message box and onError before ffmpeg starts.
    /// </summary>
    internal static IEnumerator ConvertFileAsync(string origin, string to, AudioType type, Action<string> onError)
    {
        if (type == AudioType.UNKNOWN)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("不能转换音频为未知格式");
            onError("不能转换音频为未知格式");
            yield break;
        }
        // FileInfo resolves the relative path against the process's current directory, so ffmpeg
        // has to sit in Managed under that directory.
        ProcessStartInfo psi = new ProcessStartInfo(new FileInfo("Managed/ffmpeg.exe").FullName);
        // Builds -i "origin" -f <format> "to", taking the format name from
        // VisionHelper.GetExtension; the quotes keep paths with spaces as single arguments.
        psi.Arguments = "-i \"" + origin + "\" -f " + VisionHelper.GetExtension(type) + " \"" + to + "\"";
        psi.UseShellExecute = false;
        psi.CreateNoWindow = true;
        // Redirected so that UnityWindowsHelper.WatchProgreeDebug can read it; the onReadErr
        // handler below parses those lines.
        psi.RedirectStandardError = true;
        var p = Process.Start(psi);

        var watch = UnityWindowsHelper.WatchProgreeDebug(p);

        // These starting values keep the ratio small until a duration is parsed, avoiding a
        // division by zero. For example, 30 seconds encoded against 65535 shows about 0.05%.
        float total = 0xffff; //总时长
        float codec = 0; //已转换
        watch.onReadErr = (m, i) =>
        {
            // A line is checked for a duration only when it is not a codec-time line. A zero
            // duration is logged and leaves total unchanged.
            if (!FFmpegLogAnalyzer.tryReadCodecTime(m, out codec) && FFmpegLogAnalyzer.tryReadDuration(m, out float dur))
            {
                if (dur != 0)
                {
                    total = dur;
                }
                else
                {
                    TalbevikDebug.LogError(m + " 读秒 0");
                }
            }
        };

        watch.onReadLog = (m, i) =>
        {
            TalbevikDebug.LogEditor(m, Color.gray, TalbevikDebugLogType.Normal_5);
        };

        // Counts Time.deltaTime between frames, so 60 is seconds of frame time as Unity reports
        // it.
        float timeout = 60;
        while (p.HasExited == false && timeout >= 0)
        {
            timeout -= Time.deltaTime;
            float per = codec / total;
            Vision.MovieDirector.Editor.Utility.DisplayProgressBar("音频转码中", "文件编码进度 " + per.ToString("0.##%"), per);
            yield return new WaitForEndOfFrame();
        }
        // If the loop ended by timeout the process is still alive; it is reported through onError
        // and then killed.
        if (p.HasExited == false)
        {
            onError("Process still running");
            p.Kill();
        }
        // The timeout branch also shows a message box and passes its own error text to onError.
        if (timeout < 0)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("转换音频超时");
            onError("ConvertFileAsync timeout");
        }
        // The progress bar is cleared on every path that reaches here, including the timeout.
        Vision.MovieDirector.Editor.Utility.ClearProgressBar();
    }

    /// <summary>
    /// Blocking conversion used by CloneAudioFileToTempWithCustomFormat. It runs the same ffmpeg
    /// command as ConvertFileAsync, logs codec and total times from stderr, and polls every 500 ms
    /// on the calling thread.
    /// </summary>
    internal static bool ConverterFileTo(string origin, string to, AudioType destinateType)
    {
        if (destinateType == AudioType.UNKNOWN)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("不能转换音频为未知格式");
            return false;
        }

        ProcessStartInfo psi = new ProcessStartInfo(new FileInfo("Managed/ffmpeg.exe").FullName);
        psi.Arguments = "-i \"" + origin + "\" -f " + VisionHelper.GetExtension(destinateType) + " \"" + to + "\"";
        psi.UseShellExecute = false;
        psi.CreateNoWindow = true;
        psi.RedirectStandardError = true;
        var p = Process.Start(psi);

        var watch = UnityWindowsHelper.WatchProgreeDebug(p);

        watch.onReadErr = (m, i) =>
        {
            if (FFmpegLogAnalyzer.tryReadCodecTime(m, out float c))
            {
                TalbevikDebug.LogEditor("已传" + c.ToString("0.## s"), Color.cyan, TalbevikDebugLogType.Normal_5);
            }
            else if (FFmpegLogAnalyzer.tryReadDuration(m, out float dur))
            {
                TalbevikDebug.LogEditor("总计 " + dur.ToString("0.## s"), Color.cyan, TalbevikDebugLogType.Normal_5);
            }
        };

        watch.onReadLog = (m, i) =>
        {
            TalbevikDebug.LogEditor(m, Color.gray, TalbevikDebugLogType.Normal_5);
        };
        // Starts at 20000 ms and counts down in 500 ms steps. The loop runs while time is at least
        // 0, so there are up to 41 sleeps (about 20.5 s) before time reaches -500.
        int time = 20000;
        while (p.HasExited == false && time >= 0)
        {
            time -= 500;
            Thread.Sleep(500);
        }
        // A process still running after the wait is killed, and the method returns false after a
        // message box.
        if (p.HasExited == false)
        {
            p.Kill();
        }
        if (time < 0)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("转换音频超时");
            return false;
        }
        // Returns true once ffmpeg has exited within the wait, whatever its exit code.
        return true;
    }

    /// <summary>
    /// 复制音频到临时文件夹,如果无法转码则无返回
    /// </summary>
    /// <param name="file"></param>
    /// <param name="preffer"></param>
    /// <returns></returns>
    internal static string CloneAudioFileToTempWithCustomFormat(string file, AudioType preffer)
    {
        // Output goes to Temp under the current directory. The name is the source's base name, an
        // underscore, six characters from UidGenerator.GetRamString and the extension for preffer;
        // for example, voice.mp3 becomes Temp/voice_ plus six characters plus that extension.
        string outputName = "Temp/" + Path.GetFileNameWithoutExtension(file) + "_" + UidGenerator.GetRamString(6) + "." + VisionHelper.GetExtension(preffer);
        FileInfo tempTarget = new FileInfo(outputName);
        if (tempTarget.Directory.Exists == false)
            tempTarget.Directory.Create();
        // A leftover file with the same name is removed before ffmpeg writes.
        if (tempTarget.Exists)
            tempTarget.Delete();
        outputName = tempTarget.FullName;
        // Converts synchronously and returns the absolute path, or an empty string when the type
        // is UNKNOWN or the wait times out.
        if (ConverterFileTo(file, outputName, preffer) == false)
        {
            return "";
        }

        return outputName;
    }


    /// <summary>
    /// Default error action: writes the error text to the Unity console.
    /// </summary>
    static void debugErrorDef(string obj)
    {
        Debug.LogError(obj);
    }

    public static IEnumerator LoadAudioYield(string uri, Action<AudioClip> callback, AudioType type)
    {
        return LoadAudioYield(uri, callback, debugErrorDef, type);
    }

    /// <summary>
    /// Coroutine version that the caller starts and can yield on. It uses the given AudioType and
    /// path directly, with no temp copy for '+'. Only the HTTP and network flags count as failure,
    /// and the URI is logged before onerror is called.
    /// </summary>
    public static IEnumerator LoadAudioYield(string uri, Action<AudioClip> callback, Action<string> onerror, AudioType type)
    {
        UnityWebRequest req = UnityWebRequestMultimedia.GetAudioClip(uri, type);
        yield return req.SendWebRequest();

        if (req.isHttpError || req.isNetworkError)
        {
            Debug.LogError(uri);
            onerror(req.error);
        }
        else
        {
            callback(DownloadHandlerAudioClip.GetContent(req));
        }
    }

    /// <summary>
    /// Extension method mapping a file extension, including its leading dot, to an AudioType by
    /// exact string match. Only the all-lowercase or all-uppercase forms listed here match, so .Mp3
    /// and .MPEG give UNKNOWN, as does a name without a dot. For example, Path.GetExtension of
    /// clip.WAV is .WAV, which gives WAV, and .mp4 gives MPEG.
    /// </summary>
    internal static AudioType ExtensionToAudioType(this string ext)
    {
        AudioType aType = AudioType.UNKNOWN;
        switch (ext)
        {
            case ".MP3":
            case ".mp3":
            case ".mp2":
            case ".MP2":
            case ".MP4":
            case ".mp4":
            case ".mpeg":
                aType = AudioType.MPEG;
                break;
            case ".ogg":
            case ".OGG":
                aType = AudioType.OGGVORBIS;
                break;
            case ".wav":
            case ".WAV":
                aType = AudioType.WAV;
                break;
            default:
                aType = AudioType.UNKNOWN;
                break;
        }
        return aType;
    }

    /// <summary>
    /// 暂停预览音频
    /// </summary>
    internal static void PreviewAudioPause()
    {
        // GetAudioPreviewer creates the shared preview object on first use. Pause stops playback
        // outright rather than holding the position.
        var player = AudioClipUtilPreviewer.GetAudioPreviewer();
        player?.Pause();
    }

    /// <summary>
    /// 预览音频
    /// </summary>
    /// <param name="clip"></param>
    internal static void PreviewAudio(AudioClip clip)
    {
        // Each preview plays from the start at full volume. It cuts off whatever was playing and
        // first fires that clip's pending stop callback.
        var player = AudioClipUtilPreviewer.GetAudioPreviewer();
        player?.Play(clip, 1);
    }


    /// <summary>
    /// 读取带名字的音频
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callBack"></param>
    public static void CreateAudio(string fileName, Action<VisionAudioClip> callBack, Func<string> altText = null)
    {
        // A missing file reports null at once; a failed conversion reports null once ffmpeg ends.
        if (File.Exists(fileName) == false)
        {
            callBack?.Invoke(null);
            return;
        }
        try
        {
            // Converts to ogg under the user's roaming AppData folder in MovieDirector, naming the
            // file with 32 characters from GetRandonString; the folder is created below if needed.
            string outputName = string.Format("{0}\\MovieDirector\\{1}.ogg",
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetRandonString(32)
            );
            FileInfo fi = new FileInfo(outputName);
            if (fi.Directory.Exists == false)
            {
                fi.Directory.Create();
            }
            Debug.Log(outputName);
            ProcessStartInfo psi_info = new ProcessStartInfo(
            new FileInfo("Managed/ffmpeg.exe").FullName,
            String.Format("-i \"{0}\" -f ogg \"{1}\"", fileName, outputName)
            );
            psi_info.RedirectStandardError = true; //转换信息写在standar error
            psi_info.RedirectStandardOutput = true;
            psi_info.UseShellExecute = false;
            psi_info.CreateNoWindow = true;
            Process myProcess = new Process();
            myProcess.StartInfo = psi_info;
            myProcess.Start();

            // Stderr is read on a pool task so that CreateAudio returns at once. Results go back
            // through CoroutineHelper.DoInLater with zero delay rather than being invoked from the
            // task.
            Task.Run(() =>
            {
                try
                {
                    // A very large starting total keeps the logged percentage near zero if no
                    // Duration line is ever seen.
                    float total_time = 100000000F;//总秒数
                    bool total = false;

                    // Reads until the process has exited, and ReadLine blocks while ffmpeg is
                    // silent. A parse failure on any line jumps to the catch below and ends
                    // reading.
                    while (myProcess.HasExited == false)
                    {
                        string line = myProcess.StandardError.ReadLine();
                        if (string.IsNullOrEmpty(line) == false)
                        {
                            // Only the first line starting with two spaces and Duration: is used;
                            // after that, later lines are checked for progress.
                            if (total == false && line.StartsWith("  Duration:"))//获取当前媒体时间
                            {
                                total = true;
                                // Takes the text before the first comma and strips the label,
                                // leaving a clock value. For example, '  Duration: 00:01:05.00, x'
                                // yields 00:01:05.00, which the parse below turns into 65 seconds.
                                string durationstr = Regex.Replace(line.Split(',')[0], "Duration:", string.Empty).Trim();
                                print(durationstr);

                                string[] times = durationstr.Split(':');
                                int h = int.Parse(times[0]);
                                int m = int.Parse(times[1]);
                                string[] times2 = times[2].Split('.');
                                int s = int.Parse(times2[0]);
                                int ms = int.Parse(times2[1]);
                                total_time = ((h * 60 + m) * 60) + (s + ms / 60.0f);
                            }
                            else if (total) //接下来几行可以获取到转换成功的时间位置
                            {
                                if (line.StartsWith("size="))
                                {
                                    // Keeps the text before bitrate= and reads its last 11
                                    // characters as an HH:MM:SS.xx stamp. The stamp is parsed the
                                    // same way as the duration and logged as a percentage of
                                    // total_time.
                                    line = Regex.Split(line, "bitrate=")[0];
                                    string[] times = line.Substring(line.Length - 11).Split(':');
                                    int h = int.Parse(times[0]);
                                    int m = int.Parse(times[1]);
                                    string[] times2 = times[2].Split('.');
                                    int s = int.Parse(times2[0]);
                                    int ms = int.Parse(times2[1]);
                                    float currentTime = ((h * 60 + m) * 60) + (s + ms / 60.0f);
                                    Debug.Log("Process:" + (currentTime / total_time * 100).ToString("F"));
                                }
                            }
                        }
                    }

                    if (myProcess.ExitCode == 0) // 成功获取结果
                    {
                        TalbevikCor.Unity.CoroutineHelper.DoInLater(() =>
                        {
                            string pathuri = string.Format("file://{0}", outputName);
                            AudioClipUtil.LoadAudioAsync(pathuri, (clip) =>
                            {
                                clip.name = Path.GetFileName(fileName);
                                callBack?.Invoke(
                                      new VisionAudioClip
                                      {
                                          clip = clip
                                      });
                            });
                        }, 0);
                    }
                    else
                    {
                        Debug.Log("Unkow exception." + myProcess.ExitCode);
                        TalbevikCor.Unity.CoroutineHelper.DoInLater(() => callBack?.Invoke(null), 0);
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the task, such as a malformed time stamp, is logged and
                    // reported as a null clip.
                    Debug.LogError("意料之外的错误");
                    Debug.LogError(e.ToString());
                    TalbevikCor.Unity.CoroutineHelper.DoInLater(() => callBack?.Invoke(null), 0);
                }
            });
        }
        catch (Exception e)
        {
            // Setup failures, such as ffmpeg not being found or the folder not being creatable,
            // report null synchronously.
            callBack?.Invoke(null);
        }
    }


    /// <summary>
    /// Logs a value's ToString to the Unity console; used for the parsed duration text.
    /// </summary>
    private static void print(object dura)
    {
        Debug.Log(dura.ToString());
    }

    /// <summary>
    /// Builds v characters drawn from lowercase hex digits, upper-casing them when asked; for v =
    /// 32 the result is 32 hex characters. The generator is seeded from the clock ticks, so calls
    /// within the same tick give the same string.
    /// </summary>
    private static string GetRandonString(int v, bool upper = false)
    {
        string trends = "abcdef0123456789";
        var rd = new System.Random(((int)(DateTime.Now.Ticks % int.MaxValue)));
        var SB = new StringBuilder();
        for (int i = 0; i < v; i++)
        {
            SB.Append(trends[rd.Next() % trends.Length]);
        }
        return upper ? SB.ToString().ToUpper() : SB.ToString();
    }
}
