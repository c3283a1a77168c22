/*
 * Imports a local audio file onto the timeline. After the path is checked, a coroutine loads the
 * file with UnityWebRequest while a progress bar tracks it. AddAudioFile then builds a resource
 * from the file's MediaInfo data and places a new audio behaviour at the current player time.
 * Paths containing '+' are loaded from a temporary copy, while the original path is what gets
 * recorded.
 */
using MediaInfoLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using static Vision.MovieDirector.Editor;
using TalbevikCor.Unity.Common;

class AudioSystemUtil
{
    // 从本地音频文件加载
    internal static void LoadFromLocalAudioFileAsync(string fileName)
    {
        // Empty or missing paths, such as a cancelled file dialog, end the import silently with no
        // message.
        if (string.IsNullOrEmpty(fileName)) return;
        if (!File.Exists(fileName))
        {
             return;
        }
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(importFileAsync(fileName));
    }

    private static IEnumerator importFileAsync(string filename)
    {
        yield return new WaitForEndOfFrame();
        Vision.MovieDirector.Editor.Utility.DisplayProgressBar("导入文件", "音频导入中", 0);
        var extension = Path.GetExtension(filename);
        AudioType audioType = AudioType.MPEG;
        // MPEG is the fallback type when the name has no extension, e.g. a bare 'track' file.
        if (!string.IsNullOrEmpty(extension)) audioType = extension.ExtensionToAudioType();
        string loadPath = filename;

        if (filename.Contains("+"))
        {
            //http://support.microsoft.com/kb/263893 
            //Why I have invalid characters for file names

            string path = Path.GetTempFileName();
            Storage.Copy(filename, path, true);
            loadPath = path;
        }
        UnityWebRequest req = UnityWebRequestMultimedia.GetAudioClip(loadPath, audioType);
        UnityWebRequestAsyncOperation ao = req.SendWebRequest();

        // 等下载完成
        while (!req.isDone)
        {
            yield return new WaitForEndOfFrame();
            Vision.MovieDirector.Editor.Utility.DisplayProgressBar("导入文件", "音频导入中", ao.progress);
        }

        if (!string.IsNullOrEmpty(req.error))
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("导入音频出错", req.error);
        }
        else
        {
            AudioClip ac = DownloadHandlerAudioClip.GetContent(req);

            // The clip is registered under the original path and its name without extension, e.g.
            // a file a+b.mp3 is loaded from a temp copy but shown as 'a+b'.
            AddAudioFile(filename, ac, audioType, Path.GetFileNameWithoutExtension(filename));
        }

        // Reached after both the error and the success branch, so the bar is always closed.
        Vision.MovieDirector.Editor.Utility.ClearProgressBar();

        yield break;
    }

    internal static void AddAudioFile(string filename, AudioClip audioclip, AudioType type, string displayName)
    {
        ResourceContentAudio r = CreateWith(filename);
        r.AudioClip = audioclip;
        r.audioType = type;
        LocalAudioClip ac = new LocalAudioClip();
        var relativeFileName = r.GetFilePath();
        ac.ReferenceSoundFile = relativeFileName;
        ac.md5 = AssetDatabase.CurrentScene.CheckMD5ForFile(relativeFileName);
        // The clip starts at the current playhead, e.g. at time 12.5 a 3-second file spans 12.5 to
        // 15.5, and that span is what picks the target timeline.
        ac.start = Player.Time.time;
        ac.length = (float)r.Length.TotalSeconds;
        ac.end = ac.start + ac.length;
        var content = TimelineGUIManager.TryGetTimelineByFreeFieldTime(ac.start, ac.end);
        ac.AudioName = displayName;

        ProjectSaver.AppendSourceByFileName(ac.md5);

        GameObject go = new GameObject();
        go.transform.position = Vector3.zero;
        AudioBehaviourLocalAudio abla = go.AddComponent<AudioBehaviourLocalAudio>();
        abla.SetClip(ac);
        abla.SetReference(r);
        abla.InitAudioBehaviour();
        content.DrawContent("localaudioclip", abla);
    }

    internal static ResourceContentAudio CreateWith(string relativeFileName)
    {
        // FileInfo resolves a relative name against the process's current directory, so MediaInfo
        // and the content source both get the full path.
        FileInfo info = new FileInfo(relativeFileName);

        MediaInfo mf = new MediaInfo();
        mf.Open(info.FullName);
        AudioInfo ai = new AudioInfo(mf);
        mf.Close();
        return new ResourceContentAudio(ai,
                new ContentSource_AudioFile(ai, info.FullName)
            );
    }

    internal static void ImportAudioFromLocal()
    {
        MovieDirectorMenu.CloseMenu();
        FileBrowser.OpenFileAsync("mp3文件|*.mp3", (file) => LoadFromLocalAudioFileAsync(file));
    }
}
