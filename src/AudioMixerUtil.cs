/*
 * Mixes the project's audio in a separate process. MixProjAudiosAsync fills a builtinAudioMixer
 * with a looping silent clip, subtitle speech clips, background music and container audio
 * behaviours. Each source is copied into Temp as a .wav and described by an AudioMixOption.
 * ProcessTest writes the options to Temp/audiocfg, starts the external mixer, sends its output to
 * the mixer's callbacks and blocks until it exits. It then sets Temp/mxaudio.wav as the output and
 * calls Done on a shared async option whose completed event holds the caller's callback, while the
 * coroutine waits on that callback's flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalbevikCor.FIO;
using TalbevikCor.Win32;
using UnityEngine;
using Vision.RRRP.ResourcesModel;

/// <summary>
/// 独立进程合成声音
/// </summary>
public class AudioMixerUtil
{
    /// <summary>
    /// Shared async result, replaced by every ProcessTest call.
    /// </summary>
    private static Vision.Video.AudioMixAsyncOption m_AO;

    /// <summary>
    /// Every path used below is relative ("Temp/..."), so Temp is created under the current
    /// directory before any copy or write.
    /// </summary>
    static AudioMixerUtil()
    {
        string tempDir = "Temp";
        if (!Directory.Exists(tempDir))
        {
            Directory.CreateDirectory(tempDir);
        }
    }

    /// <summary>
    /// Mixer that sends errors and logs to the Unity console and progress to the output progress
    /// window.
    /// </summary>
    private class builtinAudioMixer : AudioMixer
    {
        public builtinAudioMixer()
        {
            OnError = UnityEngine.Debug.LogError;
            OnLog = UnityEngine.Debug.Log;
            AsignProgress(onProgreeRev);
        }

        /// <summary>
        /// Progress value goes to the window together with fixed "mixing audio" text.
        /// </summary>
        private void onProgreeRev(float encodeProgress)
        {
            VideoOutputProgressWindow.instance.UpdateProgress(encodeProgress, true);
            VideoOutputProgressWindow.instance.UpdateText("音频合成中");
        }

        /// <summary>
        /// A missing source is logged and skipped, so the mix simply lacks that clip. The option
        /// stores only the file name, matching the copy in Temp, and duration is end minus start:
        /// start 2, end 5.5 gives 3.5.
        /// </summary>
        internal void AppendAudioClip(SoundClip clip, string file)
        {
            if (!File.Exists(file))
            {
                TalbevikDebug.LogEditor("合成源不存在,合成音频丢失 " + file, TalbevikDebugLogType.Normal_5);
                return;
            }
            // The name always gets a .wav extension whatever the source had. Two sources with the
            // same base name share one temp file, and the first one copied stays because later
            // calls find it already present.
            string n = Path.GetFileNameWithoutExtension(file) + ".wav";
            string tempFile = "Temp/" + n;
            if (!File.Exists(tempFile))
            {
                Storage.Copy(file, tempFile, true);
            }
            Add(new AudioMixOption()
            {
                start = (float)clip.start,
                end = (float)clip.end,
                duration = (float)clip.end - (float)clip.start,
                filename = n,
                volume = clip.volume,
                fadein = clip.fadein,
                fadeout = clip.fadeout,
                loop = clip.loop,
            });
        }

        /// <summary>
        /// Same copy-and-add steps as AppendAudioClip, taking timing and volume from a speech clip.
        /// </summary>
        internal void AppendSource(TTSAudioClip clip, string file)
        {
            if (!File.Exists(file))
            {
                TalbevikDebug.LogEditor("合成源不存在,合成音频丢失 " + file, TalbevikDebugLogType.Normal_5);
                return;
            }
            string n = Path.GetFileNameWithoutExtension(file) + ".wav";
            string tempFile = "Temp/" + n;
            if (!File.Exists(tempFile))
            {
                Storage.Copy(file, tempFile, true);
            }
            Add(new AudioMixOption()
            {
                start = (float)clip.start,
                end = (float)clip.end,
                duration = (float)clip.end - (float)clip.start,
                filename = n,
                volume = clip.volume,
                fadein = clip.fadein,
                fadeout = clip.fadeout,
                loop = clip.loop,
            });
        }

        /// <summary>
        /// The file is found through the scene by the reference's md5 and keeps its own extension;
        /// unlike the other overloads, the source's existence is not checked first.
        /// </summary>
        internal void AppendSource(AudioBehaviourLocalAudio audio)
        {
            string md5 = audio.reference.md5;
            var m = Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.CheckFileNameForMd5(md5);
            string n = Path.GetFileName(m);
            string tempFile = "Temp/" + n;
            if (!File.Exists(tempFile))
            {
                Storage.Copy(m, tempFile, true);
            }
            var clip = audio.GetClip();
            Add(new AudioMixOption()
            {
                start = (float)clip.start,
                end = (float)clip.end,
                duration = (float)clip.end - (float)clip.start,
                filename = n,
                volume = clip.volume,
                fadein = clip.fadein,
                fadeout = clip.fadeout,
                loop = clip.loop,
            });
        }

        /// <summary>
        /// Only local-audio behaviours are added; any other behaviour type is ignored.
        /// </summary>
        internal void AppendSource(VisionAudioBehaviour audio)
        {
            if (audio is AudioBehaviourLocalAudio)
                AppendSource(audio as AudioBehaviourLocalAudio);
        }
    }


    /// <summary>
    /// Static so the output-reading tasks started in ProcessTest can reach the mixer's callbacks.
    /// </summary>
    private static AudioMixer mixerTest;

    /// <summary>
    /// Blocks the calling thread until the mixer process exits, then completes the shared async
    /// option.
    /// </summary>
    public static void ProcessTest(AudioMixer mixer, Action onFinished)
    {
        mixerTest = mixer;
        m_AO = new Vision.Video.AudioMixAsyncOption(mixerTest);
        m_AO.completed += onFinished;

        var audiosrc = Environment.CurrentDirectory + "/" + AudioMixer.audiotools;
        AudioMixCommand cmd = new AudioMixCommand();
        StringBuilder command = new StringBuilder();

        // Each option's ToString is appended with no separator added here, so the config format is
        // whatever AudioMixOption produces.
        foreach (var item in mixerTest)
        {
            command.Append(item.ToString());
        }
        string cfg = command.ToString();
        TalbevikDebug.LogError(cfg);
        // Same path as AudioMixer.audioCfg.
        File.WriteAllText("Temp/audiocfg", cfg);
        var ps = new ProcessStartInfo();
        ps.FileName = audiosrc;
        ps.UseShellExecute = false;
        ps.CreateNoWindow = true;
        // Both streams are redirected so the two tasks below can pass every line to the mixer's
        // callbacks.
        ps.RedirectStandardError = true;
        ps.RedirectStandardOutput = true;
        ps.Arguments = cmd.ToString();
        Process mixp = Process.Start(ps);

        // Reads error lines while the process runs; once the stream ends ReadLine yields null, and
        // that null is still passed to OnError.
        Task err = Task.Run(() =>
        {
            while (!mixp.HasExited)
            {
                mixerTest.OnError?.Invoke(mixp.StandardError.ReadLine());
            }
        });
        Task log = Task.Run(() =>
        {
            // The do-while reads at least one output line even if the process has already exited.
            do { mixerTest.OnLog?.Invoke(mixp.StandardOutput.ReadLine()); } while (!mixp.HasExited);
        });
        // Polls every 100 ms, so completion is reported at most about 100 ms after the mixer
        // exits.
        while (!mixp.HasExited)
        {
            Thread.Sleep(100);
        }

        // The output path is fixed and is set without checking that the file was produced.
        m_AO.Output = "Temp/mxaudio.wav";
        m_AO.Done();
    }

    /// <summary>
    /// 混合获得声音 客户端 逻辑代码 
    /// 以类似 音频混合 的方式 输出
    /// </summary>
    internal static IEnumerator MixProjAudiosAsync()
    {
        // Yielding first defers all work to the next frame.
        yield return null;
        // An old result is removed so a stale mix is never taken as this run's output.
        if (File.Exists("Temp/mxaudio.wav"))
        {
            File.Delete("Temp/mxaudio.wav");
        }
        var builtinMixer = new builtinAudioMixer();
        string mutedfile = "Temp/muted.wav";

        // The silent clip is copied from the bundled resources only once and reused afterwards.
        if (!File.Exists(mutedfile))
        {
            Storage.Copy(LocalResourcesProvider.directory + "Bundled/muted.wav", mutedfile, true);
        }
        
        // A one-second silent clip looped at volume 0 from 0 to CaptureMaxLength gives the mix an
        // entry covering the whole capture span even where nothing else plays.
        if (File.Exists(mutedfile))
            builtinMixer.Add(new AudioMixOption()
            {
                duration = 1f,
                offset = 0f,
                start = 0f,
                end = Player.CaptureMaxLength,
                fadein = 0.2f,
                fadeout = 0.2f,
                filename = "muted.wav",
                loop = true,
                speed = 1f,
                volume = 0f
            });
        else
            UnityEngine.Debug.LogError("Muted Audio Not Exist");

        // Options are added in this order: silence, subtitles, background music, then container
        // audio.
        ProcessingSubtitleAudioModules(builtinMixer);
        ProcessingBackgroundMusicsAudioModules(builtinMixer);

        bool isDone = false;
        // The 20-second limit is game time counted from this point.
        float timeout = Time.time + 20f;
        Action onFinish = () =>
        {
            isDone = true;
        };

        // All content-container files in the cache, searched recursively.
        FIO_File[] files = Vision.MovieDirector.Editor.cache.Root.GetFiles(true).Where(f => f is ContentContainerFile).ToArray();
        if (files.Length > 0)
        {
            int l = files.Length;
            for (int i = 0; i < l; i++)
            {
                ContentContainerFile container = files[i] as ContentContainerFile;
                List<VisionAudioBehaviour> audios = container.audios;
                if (audios != null)
                {
                    foreach (VisionAudioBehaviour a in audios)
                    {
                        builtinMixer.AppendSource(a);
                    }
                }
            }
        }

        // Whenever the silent file exists this count is at least one, so mixing runs even with no
        // real audio.
        if (builtinMixer.Count > 0)
        {
            ProcessTest(builtinMixer, onFinish);
            // After the timeout passes, the message box and render cleanup are repeated on every
            // frame for as long as isDone stays false.
            while (!isDone)
            {
                yield return new WaitForEndOfFrame();
                if (Time.time > timeout)
                {
                    TalbevikCor.Win32.MessageBox.ShowTopMost("合成音频超时");
                    EditorUtil.GetCurrentVideoOutputManager().KillCurrentRenderProcess();
                    EditorUtil.GetCurrentVideoOutputManager().ClearGUIEtc();
                }
            }
        }
        else
        {
            // With nothing to mix, no output file is left behind.
            if (File.Exists("Temp/mxaudio.wav"))
            {
                File.Delete("Temp/mxaudio.wav");
            }
            UnityEngine.Debug.LogError("NOT AUDIO MIXED.");
        }
    }

    /// <summary>
    /// 背景音乐 由工程保存，
    /// </summary>
    private static void ProcessingBackgroundMusicsAudioModules(builtinAudioMixer mixer)
    {
        MDProject proj = Vision.MovieDirector.Editor.Project;
        List<BackgroundMusicClip> bgms = proj?.bgmAudios;
        if (bgms != null && bgms.Count > 0)
        {
            int profilecount = bgms.Count;
            int j = 0;
            float playtimepoint = 0f;
            // Clips are scheduled back to back, wrapping through the list when bgmLoop is set,
            // until CaptureMaxLength is reached. For example, with lengths 30 and 20, a maximum of
            // 70 and looping on, the schedule is 0–30, 30–50, then 50–70 clamped from 80, and the
            // loop stops at 70. Without looping, each clip plays once.
            while ((proj.bgmLoop || j < profilecount) && playtimepoint < Player.CaptureMaxLength)
            {
                BackgroundMusicClip bgmc = bgms[j % profilecount];
                j++;
                // These writes change the clip objects held by the project itself.
                bgmc.start = playtimepoint;
                playtimepoint += bgmc.length;
                if (playtimepoint > Player.CaptureMaxLength)
                    playtimepoint = Player.CaptureMaxLength;
                bgmc.end = playtimepoint;

                bgmc.fadein = proj.bgmFadeIn;
                bgmc.fadeout = proj.bgmFadeOut;
                bgmc.volume = proj.bgmVolume;
                // Repetition comes from scheduling, so the clip itself never loops.
                bgmc.loop = false;

                string path = ProjectSaver.md52LocalFile(bgmc.md5);
                mixer.AppendAudioClip(bgmc, path);
            }
        }
    }

    private static void ProcessingSubtitleAudioModules(builtinAudioMixer mixer)
    {
        // Each subtitle's speech clip is added using the local file resolved from its source md5.
        var audios = Timeline_SubtitleAudio.listAudios();
        foreach (Timeline_SubtitleAudio a in audios)
        {
            string path = ProjectSaver.md52LocalFile(a.GetReferenceFile().sourceMD5);
            TTSAudioClip ta = a.GetClipAudio();
            mixer.AppendSource(ta, path);
        }
    }
}
