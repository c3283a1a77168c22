/*
 * A timeline lane that holds one text-to-speech clip: it binds an Audio_TTS_File to its single
 * clip child, loads the sound and serves it to the audio player through IVisionAudioSource. The
 * CreateAudio overloads call SetFile, SetAudio, Initial and RestoreConfig in that order, because
 * Flush needs the file and RestoreConfig needs the player registration. A static list tracks live
 * lanes, and a cached folder holds the TTS files. Deletion runs through RuntimeUndo and only hides
 * the lane, and refresh notifications mark the lane dirty for the next Update.
 */
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using Notification = TalbevikCor.MVC.Patterns.Notification;
using TalbevikCor.Unity;
using UnityEngine;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using LitJson;
using TalbevikCor.Win32;
using TalbevikCor.Network;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;


public class Timeline_SubtitleAudio : TimeLineGUISampleunknow, IVisionAudioSource, IMediator
{
    /// <summary>
    /// Start and undoDelete add entries and redoDelete and OnDestroy remove them; listAudios
    /// returns this same list, not a copy.
    /// </summary>
    private static List<Timeline_SubtitleAudio> timelines = new List<Timeline_SubtitleAudio>();
    /// <summary>
    /// Only read by ComputePlaceTimeline; when set, it receives every new TTS result.
    /// </summary>
    private static Timeline_SubtitleAudio currentActive = null;


    [SerializeField]
    private Timeline_SubtitleAudioClip prefab;
    /// <summary>
    /// A one-item list wrapping prefab, rebuilt by SetAudio and returned as the known clips; it is
    /// null until SetAudio runs.
    /// </summary>
    List<TimelineEditorable_Clip> lst;
    private bool isDirty;
    internal VisionAudioSource vAudioSource;
    private Audio_TTS_File referenceFile;
    private AudioClip loadedTTSAudio;
    AudioClip IVisionAudioSource.audio { get { return loadedTTSAudio; } }
    AudioContentClip IVisionAudioSource.audioContent { get { return GetClipAudio(); } }



    /// <summary>
    /// Set by Initial, so OnDestroy unregisters from the audio player only lanes that were
    /// registered.
    /// </summary>
    private bool runningInstance;

    public string mediatorName { get; set; }

    void Start()
    {
        mediatorName = string.Format("TimelineContent_{0}", timelineID);
        Facade.instance.RegisterMediator(this);
        timelines.Add(this);
    }

    void Update()
    {
        DirtyCheck();
    }

    void OnDestroy()
    {
        timelines.Remove(this);

        if (runningInstance)
        {
            VisionAudioPlayer.UnRegister(this);
        }
    }

    /// <summary>
    /// The shared TTS audio folder, resolved lazily by CheckTTSFolder and reset by Clear.
    /// </summary>
    static VisionFolder folder;
    internal void Delete()
    {
        UnityEngine.Debug.LogError("Delete was called");

        // The record stores the redo, undo and purge actions; redoDelete is then run once by hand
        // inside the record to perform the delete itself.
        RuntimeUndo.BeginRecord();

        RuntimeUndo.CreateRecord(
        redoDelete, undoDelete, purgeDelete);

        redoDelete(null);

        RuntimeUndo.EndRecord();
    }

    private bool undoDelete(TalbevikCor.Unity.Record record)
    {
        // Undo puts the file back into the folder, reactivates and registers the lane again, then
        // seeks to the current time so playback picks the clip up again.
        GetTTSAudioFolder().Add(referenceFile);
        gameObject.SetActive(true);
        TimelineGUIManager.RegisterTimeline(this);
        timelines.Add(this);
        Initial();
        RestoreConfig();
        Player.Seek(Player.Time.time);

        TalbevikDebug.LogWarning("audio undoDelete");
        return true;
    }

    private void purgeDelete(TalbevikCor.Unity.Record record)
    {
        // A lane still deleted when its record leaves the history is destroyed for good.
        if (this && !gameObject.activeSelf) Destroy(gameObject);
    }

    /// <summary>
    /// Mirrors undoDelete: each step that undoDelete restores is undone here, covering the folder,
    /// the manager, the static list and the audio player.
    /// </summary>
    private bool redoDelete(TalbevikCor.Unity.Record record)
    {
        GetTTSAudioFolder().Remove(referenceFile);
        RuntimeEditor.Delete(referenceFile);
        TalbevikDebug.LogWarning("audio redoDelete");
        ContentEditor.Singleton.UnEdit();

        TimelineGUIManager.UnRegisterTimeline(this);
        timelines.Remove(this);
        VisionAudioPlayer.UnRegister(this);
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn();
        // The lane is only hidden, so undoDelete can show this same instance again.
        gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// SetFile must run first, since Flush reads referenceFile; the registration supplies the
    /// vAudioSource that Flush and RestoreConfig both use.
    /// </summary>
    internal void Initial()
    {
        runningInstance = true;
        vAudioSource = VisionAudioPlayer.Register(this);

        Flush();
        prefab.SetParent(this);
    }

    private void DirtyCheck()
    {
        // Refreshes when the lane is marked dirty, or otherwise every 24th frame (24, 48, ...)
        // while no key is held.
        if (isDirty
            || (Time.frameCount % 24 == 0) && !Input.anyKey
            )
        {
            isDirty = false;
            ClearDirty();
        }
    }

    private void ClearDirty()
    {
        prefab.Refresh();
    }

    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        return lst;
    }

    /// <summary>
    /// Replaces the lane's file with one built from a new TTS result at the given start; the player
    /// registration from Initial is kept.
    /// </summary>
    internal void renewAudio(TTSMixerResult res, float start)
    {
        var dir = GetTTSAudioFolder();
        dir.Remove(referenceFile);
        var audio = Audio_TTS_File.CreateFrom(res, start);
        dir.Add(audio);
        SetFile(audio);
        SetAudio(audio);
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(prefab);
    }

    private void SetAudio(Audio_TTS_File file)
    {
        prefab.gameObject.SetActive(true);
        prefab.SetReference(file.clip);
        // The file's source hash must resolve to a link in the current scene. If it does not, a
        // top-most box shows the hash, time range and text, and TryFix deletes the lane three
        // seconds later.
        var link = AssetDatabase.CurrentScene.GetLink(file.sourceMD5);
        if (link == null)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("丢失素材:tts,audio@" + file?.sourceMD5 + "\n"
                + string.Format("从{0}到{1}, 文本({2})", file?.clip?.start, file?.clip?.end, file?.clip?.content));
            CoroutineHelper.DoInLater(TryFix, 3f);
        }
        else
        {
            // The callback reads vAudioSource.Pitch, which Initial assigns.
            AudioClipUtil.LoadAudioAsync(link.originFileName, (clip) =>
            {
                if (clip == null)
                {
                    Debug.LogError("Load an empty audio clip from file");
                }

                loadedTTSAudio = clip;
                var clipsample = GetClipAudio();
                // The clip length is divided by pitch because faster speech plays shorter: a 6 s
                // clip at pitch 1.5 ends 4 s after its start. An empty clip keeps the stored end.
                if (clip != null) clipsample.end = clipsample.start + clip.length / vAudioSource.Pitch;


                ProjectSaver.AppendSourceByFileName(link.originFileName);
            });
        }


        // Rebuilt after each bind so that getKnownClips returns the current prefab.
        lst = new List<TimelineEditorable_Clip>(new TimelineEditorable_Clip[] { prefab });
    }

    /// <summary>
    /// Must run after Initial; copies pitch and volume from the file's clip into the player source.
    /// </summary>
    internal void RestoreConfig()
    {
        vAudioSource.Pitch = referenceFile.clip.pitch;
        vAudioSource.Volume = referenceFile.clip.volume;
    }

    void SetFile(Audio_TTS_File file)
    {
        referenceFile = file;
    }





    internal void TryFix()
    {
        Debug.LogError("tryReload");
        Delete();
    }

    /// <summary>
    /// Copies the live Unity audio source settings and the current clip sample into the file, then
    /// calls the file's own Flush.
    /// </summary>
    internal override void Flush()
    {
        if (referenceFile.AudioConfig == null)
        {
            referenceFile.AudioConfig = new AudioSourceConfig();
        }

        referenceFile.AudioConfig.AsignFrom(vAudioSource.GetUnityAudioSource());

        referenceFile.clip = GetClipAudio();
        referenceFile.Flush();
    }

    internal Audio_TTS_File GetReferenceFile()
    {
        return referenceFile;
    }
    #region clip provider



    internal TTSAudioClip GetClipAudio()
    {
        return prefab.AudioSample;
    }
    #endregion

    bool isFreeWith(float from, float to)
    {
        return false;
    }


    private void SetDirty()
    {
        isDirty = true;
    }

    #region implement inf
    public void HandleNotification(Notification notification)
    {
        var name = notification.name;
        switch (name)
        {
            // These names must match listNotificationInterests, or the facade will not deliver
            // them here.
            case "ChangeTimeRulerScale":
            case "event-Force refresh time line":
                SetDirty();
                break;

            default:
                break;
        }

    }

    public void SendNotification(string name, object data)
    {
        Notifications.SendNotification(name, data);
    }

    public string[] listNotificationInterests()
    {
        return new string[] { "event-Force refresh time line",
            "ChangeTimeRulerScale" };
    }
    #endregion

    /// <summary>
    /// Binds an existing file to a new channel without adding it to the TTS folder, unlike the
    /// overload below.
    /// </summary>
    internal static void CreateAudio(Audio_TTS_File file)
    {
        var tlSample = TimelineGUIManager.CreateNewSubtitleAudioChannel();
        tlSample.SetFile(file);
        tlSample.SetAudio(file);
        tlSample.Initial();
        tlSample.RestoreConfig();
    }

    internal static void CreateAudio(TTSMixerResult res, float start)
    {
        var timeline = ComputePlaceTimeline(res, start);

        if (!timeline)
        {
            timeline = TimelineGUIManager.CreateNewSubtitleAudioChannel();
        }

        CheckTTSFolder();

        var file = Audio_TTS_File.CreateFrom(res, start);
        folder.Add(file);
        timeline.SetFile(file);
        timeline.SetAudio(file);
        timeline.Initial();
        timeline.RestoreConfig();
    }



    /// <summary>
    /// Returns currentActive if it is set. Otherwise it returns the first listed lane that is free
    /// from start to start plus audio length (start 5 s with length 3 s checks 5 to 8), or null so
    /// that the caller makes a new channel.
    /// </summary>
    static Timeline_SubtitleAudio ComputePlaceTimeline(TTSMixerResult res, float starttime)
    {
        if (currentActive)
        {
            return currentActive;
        }

        float endtime = starttime + res.Audio.length;

        foreach (var item in timelines)
        {
            if (item.isFreeWith(starttime, endtime))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Drops the cached folder so the next GetTTSAudioFolder resolves it again under the cache
    /// root.
    /// </summary>
    public static void Clear()
    {
        try
        {
            folder = null;
        }
        catch { }
    }

    public static VisionFolder GetTTSAudioFolder()
    {
        CheckTTSFolder();
        return folder;
    }

    /// <summary>
    /// createFolderIfNotExist runs on every call, not only when the folder is first resolved.
    /// </summary>
    private static void CheckTTSFolder()
    {
        if(folder == null)
        {
            folder = VisionFolder.CreateOrFind(cache.Root, "Audio");
        }

        folder.createFolderIfNotExist();
    }

    public static List<Timeline_SubtitleAudio> listAudios()
    {
        return timelines;
    }
}
