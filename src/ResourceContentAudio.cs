/*
 * ContentSource_AudioFile pairs an AudioInfo with a file path and builds ResourceContentAudio from
 * them; its SetJson leaves the instance unchanged. ResourceContentAudio takes name, duration and
 * file size at construction. It loads its AudioClip later from a file URL, either by yielding or
 * fire-and-forget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

class ContentSource_AudioFile : ContentSource
{
    public ContentSource_AudioFile(AudioInfo audioinfo, string fullName)
    {
        this.AudioInfo = audioinfo;
        this.FileName = fullName;
    }

    public override string Type => nameof(ContentSource_AudioFile);

    public AudioInfo AudioInfo { get; }
    public string FileName { get; }

    protected override void SetJson(string json)
    {
        return;
    }

    public override ResourceContent GetContent()
    {
        return new ResourceContentAudio(this.AudioInfo, this);
    }
}
public class ResourceContentAudio : ResourceContent
{
    string m_Name;
    TimeSpan m_Length;
    public string Name => m_Name;
    public TimeSpan Length => m_Length;
    public long Size { get; private set; }
    public AudioClip AudioClip;
    public AudioType audioType = AudioType.OGGVORBIS;
    public override ContentSource Source => source_AudioFile;
    ContentSource_AudioFile source_AudioFile;

    internal ResourceContentAudio(AudioInfo audioinfo, ContentSource_AudioFile audioFileSource)
    {
        source_AudioFile = audioFileSource;
        var fil = GetFilePath();
        this.m_Name = System.IO.Path.GetFileNameWithoutExtension(fil);
        // The TimeSpan(long) constructor reads Duration as 100-nanosecond ticks.
        this.m_Length = new TimeSpan(audioinfo.Duration);
        // FileInfo.Length throws if no file exists at the path.
        this.Size = new FileInfo(GetFilePath()).Length;
    }

    public ResourceContentAudio(AudioInfo audioinfo,FileInfo fil)
    {
        // RemoveExtension is applied once to the stored path and twice to the display name, and
        // the size is measured at the stored path.
        this.source_AudioFile = new ContentSource_AudioFile(audioinfo, fil.FullName.RemoveExtension());
        this.m_Name = fil.Name.RemoveExtension().RemoveExtension();
        this.m_Length = new TimeSpan(audioinfo.Duration);
        this.Size = new FileInfo(GetFilePath()).Length;
    }
    public string GetFilePath()
    {
        return source_AudioFile.FileName;
    }

    internal IEnumerator PrepareAudio()
    {
        var addressName = string.Format("file://{0}", GetFilePath());
        Debug.Log("Get addr " + addressName);

        // Waits until loading finishes, using the instance's audioType.
        yield return (AudioClipUtil.LoadAudioYield(addressName, audioclip => { AudioClip = audioclip; }, audioType));

    }

    internal void CheckPrepareAudio()
    {
        // Starts a load only when no clip is held, and passes no audio type.
        if (!AudioClip)
        {
            var addressName = string.Format("file://{0}", GetFilePath());
            Debug.Log("Get addr " + addressName);
            AudioClipUtil.LoadAudioAsync(addressName, audioclip => { AudioClip = audioclip; });

        }

    }
}
