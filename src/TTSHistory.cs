/*
 * Keeps the TTS history as an in-memory list and as JSON files under TTS/History in the document
 * root. The static constructor registers a LitJson creator for TTSTaskConfiguration and loads
 * every file in that folder, logging and skipping any that fails to parse. A new record takes two
 * calls: Record(conf, ...) stores the configuration, then Record(result) starts a coroutine that
 * waits up to 30 seconds for the result's local file. When the file appears, the coroutine pairs
 * it with the stored configuration, saves it under a tick-count file name and notifies the TTS
 * window. version becomes -999 after loading and rises by one on each add or delete.
 */
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evravel.TTS.Data.Task;
using System;

internal class TTSHistory
{
    internal static int version = 0;
    internal static List<TTSHistoryRecord> records = new List<TTSHistoryRecord>();

    static TTSHistory()
    {
        // Lets LitJson build TTSTaskConfiguration values while reading records, using the same
        // arguments as the parameterless TTSHistoryRecord constructor.
        LitJson.JsonMapper.RegisterCreator<TTSTaskConfiguration>(() =>
        {
            return new TTSTaskConfiguration("", "", "", 50, default(AudioFormat), 0, false);
        });

        var root = System.IO.Path.Combine(Storage.DocumentRoot, "TTS/History");
        if (!Directory.Exists(root))
            Directory.CreateDirectory(root);

        foreach (var item in Directory.GetFiles(root))
        {
            try
            {
                var usetime = 0L;
                if (long.TryParse(Path.GetFileNameWithoutExtension(item), out usetime))
                {
                    var time = new DateTime(usetime);
                }

                var parsedObject = VisionHelper.ToObject<TTSHistoryRecord>(System.IO.File.ReadAllText(item));
                records.Add(parsedObject);
            }
            catch (Exception e)
            {
                Debug.LogError(item ?? "");
                TalbevikDebug.LogException(e);
            }
        }

        version = -999;
    }

    internal static void DeleteRecord(TTSHistoryRecord record)
    {
        // Removes the record only from memory and deletes no file.
        records.Remove(record);
        version++;
    }

    static TTSTaskConfiguration confSet = null;
    /// <summary>
    /// Keeps only conf, replacing any earlier one until Record(result) uses it.
    /// </summary>
    internal static void Record(TTSTaskConfiguration conf, ResponseTTSTaskResult post = null, ResponseTTSTask result = null)
    {
        confSet = conf;
    }
    internal static void Record(TTSMixerResult result)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(WatchRecordAndCreate(result, 30));
    }

    private static IEnumerator WatchRecordAndCreate(TTSMixerResult result, float timeout = 30f)
    {
        var file = result.localFile;

        // The timeout is measured in Time.time and checked once per frame; with the default, a
        // file that appears after 30 seconds of game time is not recorded.
        var stop = Time.time + timeout;
        while (stop > Time.time)
        {
            if (System.IO.File.Exists(file))
            {
                // Pairs the result with whatever configuration was stored last, then clears it, so
                // each stored configuration goes to a single record.
                var newRecord = new TTSHistoryRecord(confSet, result);
                records.Add(newRecord);
                version++;
                var json = VisionHelper.ToJson(newRecord, true);
                // Named by DateTime.Now.Ticks, so file names grow with creation time.
                var newRecordFile = System.IO.Path.Combine(Storage.DocumentRoot, "TTS/History", System.DateTime.Now.Ticks + ".json");
                var newRecordFolder = new FileInfo(newRecordFile);
                if (!newRecordFolder.Directory.Exists)
                {
                    newRecordFolder.Directory.Create();
                }
                System.IO.File.WriteAllText(newRecordFile, json);
                confSet = null;
                VisionGlobalCanvas.TTSWindow?.OnCreateTTSHistory();
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        // On timeout no record is made, confSet stays set, and a topmost message box is shown.
        TalbevikCor.Win32.MessageBox.ShowTopMost("获取TTS语音文件超时", "超时(TTSHistory)");
    }

    /// <summary>
    /// Uses the same per-frame wait as WatchRecordAndCreate but only logs whether the file appeared
    /// in time.
    /// </summary>
    private static IEnumerator watchFileExist(string file, float timeout = 30f)
    {
        var stop = Time.time + timeout;
        while (stop > Time.time)
        {
            if (System.IO.File.Exists(file))
            {
                TalbevikDebug.LogEditor("nice", "green", TalbevikDebugLogType.Normal_5);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

        TalbevikDebug.LogEditor("not good time out:" + file, "red", TalbevikDebugLogType.Normal_5);
    }
}

/// <summary>
/// Pairs a task configuration with its mixer result for JSON storage; the parameterless constructor
/// fills both fields with defaults.
/// </summary>
[System.Serializable]
class TTSHistoryRecord
{
    public TTSTaskConfiguration Config;
    public TTSMixerResult Result;

    public TTSHistoryRecord()
    {
        this.Config = new TTSTaskConfiguration("", "", "", 50, default(AudioFormat), 0, false);
        this.Result = new TTSMixerResult();
    }

    public TTSHistoryRecord(TTSTaskConfiguration originConf, TTSMixerResult result)
    {
        this.Config = originConf;
        this.Result = result;
    }
}
