/*
 * Holds one generated speech clip as a project file stored as JSON. It keeps the timeline clip,
 * the audio settings and a reference to the source audio that the project saver registered.
 * CreateFrom builds a file from a mixer result, and ReadFile and Flush load and save the same four
 * fields.
 */
using Vision.MovieDirector;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal class Audio_TTS_File : VisionFileJsonSerialized
{
    public AudioSourceConfig AudioConfig;
    public string sourceMD5;

    public TTSAudioClip clip;

    /// <summary>
    /// Reads and writes straight through to clip, so clip must not be null; the constructor makes
    /// sure it starts non-null.
    /// </summary>
    public string content { get => clip.content; set => clip.content = value; }

    public Audio_TTS_File()
    {
        clip = new TTSAudioClip();
    }

    /// <summary>
    /// The only dependency is the registered source reference, which may be null before SetRegin
    /// has run.
    /// </summary>
    public override List<string> ListDependence()
    {
        List<string> ls = new List<string>();
        ls.Add(sourceMD5);
        return ls;
    }
    public override bool MarkAsDirty => false;

    public override void ReadFile(string filename)
    {
        string json = File.ReadAllText(filename);
        onReadFromJson(json);
    }

    protected override void onReadFromJson(string json)
    {
        // Deserializes a whole temporary instance and copies its fields into this one.
        var jsonObject = VisionHelper.ToObject<Audio_TTS_File>(json);
        clip = jsonObject.clip;
        content = jsonObject.content;
        sourceMD5 = jsonObject.sourceMD5;
        AudioConfig = jsonObject.AudioConfig;
        jsonObject = null;
    }

    public override void Flush(WorkCache.SaveWorkCacheAsync swca = null)
    {
        // The extension is set before Path is used for the write.
        Extension = ".json";
        var jsonObject = new { sourceMD5, content, AudioConfig, clip };
        string json = VisionHelper.ToJson(jsonObject, false);
        File.WriteAllText(Path, json);
    }

    internal void recomputeNameForThisFile()
    {
        // Each call gives a new name: the prefix plus 16 characters from the generator.
        Name = "tts_" + UidGenerator.GetRamString(16);
    }

    internal void SetRegin(TTSMixerResult res)
    {
        content = res.Content;
        sourceMD5 = ProjectSaver.AppendSourceByFileName(res.localFile);
    }

    /// <summary>
    /// Start 3 with audio length 2.5 gives a clip spanning 3 to 5.5. The audio settings start at
    /// all-zero defaults.
    /// </summary>
    public static Audio_TTS_File CreateFrom(TTSMixerResult res, float start)
    {
       var file = new Audio_TTS_File()
        {
            AudioConfig = new AudioSourceConfig()
        };
       file.clip =  new TTSAudioClip()
        {
            start = start,
            end = start + res.Audio.length,
            content = res.Content,
            version = 0,
        };
        file.content = res.Content;
        file.recomputeNameForThisFile();
        // Registers the result's local file with the project saver and stores the returned key as
        // the dependency.
        file.SetRegin(res);
        return file;
    }
}
