/*
 * One row of the history list. It shows the record's text passed through VisionHelper.Ellipsis
 * with a limit of 18, one button deletes the record from TTSHistory, and the other adds its audio
 * to the subtitle-audio timeline at the current player time. TTSMixerResult wraps a task response
 * and reads its status, audio URL and message through properties that give null when the response
 * or its data is null. It also carries the local file path and the loaded clip.
 */
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TTSHistoryPanelLi : DataStructClip
{
    [SerializeField]
    private Text txtField = null;
    TTSHistoryRecord record { get { return activeObject as TTSHistoryRecord; } }

    [SerializeField]
    private Button insert, delete;
    private void Start()
    {
        insert.onClick.AddListener(insertThisTts);
        delete.onClick.AddListener(deleteThisRecord);
    }

    private void deleteThisRecord()
    {
        TTSHistory.DeleteRecord(record);
    }

    private void insertThisTts()
    {
        TalbevikDebug.LogWarning("此方案基于实时, 准备好了的, 如果是旧的记录要先加载文件..");
        // Inserting does nothing while the result has no AudioClip attached.
        if (record.Result.isAudioReady)
        {
            Timeline_SubtitleAudio.CreateAudio(Audio_TTS_File.CreateFrom(record.Result, Player.Time.time));
        }
    }

    protected override void OnItemWasSet()
    {
        this.txtField.text = VisionHelper.Ellipsis(this.record.Config.text, 18);
    }
}

public class TTSMixerResult
{
    public string localFile { get; set; }

    public string status { get { return this.Result?.status; } }

    public string url { get { return this.Result?.audioUrl; } }

    public string Message { get { return this.Response?.msg; } }

    public TTSTask Result { get { return this.Response?.data; } }

    public ResponseTTSTask Response { get; set; }

    public string Content { get; set; }

    public string UID { get; set; }

    public AudioClip Audio { get; set; }

    public bool isAudioReady { get { return Audio != null; } }

    /// <summary>
    /// A file is ready only if it exists and holds at least one byte, so a download that has just
    /// created an empty file is not yet ready.
    /// </summary>
    public bool isFileReady()
    {
        if (string.IsNullOrEmpty(localFile))
            return false;

        var file = new FileInfo(localFile);

        return file.Exists && file.Length > 0;
    }
}
