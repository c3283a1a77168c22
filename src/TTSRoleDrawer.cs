/*
 * A list item that shows one TTSSpecker: its name, a portrait loaded from a local cache file, and
 * a button that plays the speaker's audition sample. Both media paths map the URL to a local file
 * with Global.Environment.GetSaveName, download only when that file is missing, then load it from
 * disk inside a coroutine. The AudioSource is created on the first play and its clip is cleared on
 * Recycle, so a reused item does not keep the previous speaker's audio.
 */
using TalbevikCor.Unity.Common;
using Evravel.TTS.Data.Role;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TTSRoleDrawer : DataStructClipToggle
{
    [SerializeField] private Text text;
    [SerializeField] private RawImage ItemICon;
    [SerializeField] private Button playButton;

    /// <summary>
    /// Casts the base class's active object, so it is null when the item holds anything other than
    /// a TTSSpecker.
    /// </summary>
    public TTSSpecker specker
    {
        get{ 
            return base.activeObject as TTSSpecker;
        }
    }

    private AudioSource source;

    protected override void Start()
    {
        base.Start();
        playButton.onClick.AddListener(PlayOrPauseAudio);

    }

    public override void Recycle()
    {
        base.Recycle();
        if (source)
        { source.clip = null; }
    }

    private void PlayOrPauseAudio()
    {
        if (!source)
        {
            InitializeAudioSource();
        }
        StartCoroutine(PlayTestAudioAsync());
    }
    private void InitializeAudioSource()
    {
        source = MonoHelper.RawComponent<AudioSource>(gameObject);
        source.playOnAwake = false;
        source.loop = false;
    }
    IEnumerator PlayTestAudioAsync()
    {
        // A click during playback stops the sample and plays it again from the start rather than
        // pausing.
        if (source.isPlaying) { source.Stop(); }

        string url = specker.profile.auditionUrl;
        var saveFile = Global.Environment.GetSaveName(url);

        // Any existing file counts here, even an empty one, whereas the portrait path also
        // requires a nonzero length.
        if (!new FileInfo(saveFile).Exists)
        {
            yield return DownloadCenter.DownloadFileAsync(url, saveFile);
        }

        // The extension picks the decoder. For example, 'voice.MP3' yields '.mp3' and
        // AudioType.MPEG, and any extension not listed keeps the default format from the settings.
        string ext = url.Substring(url.LastIndexOf('.')).ToLower();

        AudioType audioType = Vision.MovieDirector.Editor.Setting.DefaultTTSConfigFormatUnity;
        switch (ext)
        {
            case ".mp3": audioType = AudioType.MPEG; break;
            case ".wav": audioType = AudioType.WAV; break;
            case ".ogg": audioType = AudioType.OGGVORBIS; break;
        }
        yield return AudioClipUtil.LoadAudioYield("file://" + saveFile, (clip) =>
        {
            source.clip = clip;
            source.Play();
            TalbevikDebug.LogEditor(specker.profile.auditionText, TalbevikDebugLogType.Normal_1);
        }, audioType);
    }

    protected override void OnItemWasSet()
    {
        var voice = specker;
        name = text.text = voice.name;
        DisplayHeaderAsync(voice.portrait);
    }


    private void DisplayHeaderAsync(string url)
    {
        StartCoroutine(DisplayHeaderAsyncCoroutine(url));
    }


    IEnumerator DisplayHeaderAsyncCoroutine(string url)
    {
        yield return null;

        var localFileName = Global.Environment.GetSaveName(url);
        if (!LocalFileAvailable(localFileName))
        {
            yield return DownloadCenter.DownloadFileAsync(url, localFileName);
        }

        // The texture is read from the local path through UnityWebRequest; on an error the message
        // is logged and the icon keeps its previous texture.
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(localFileName);
        request.downloadHandler = new DownloadHandlerTexture();

        yield return request.SendWebRequest();

        if (string.IsNullOrEmpty(request.error))
        {
            var tex = DownloadHandlerTexture.GetContent(request);
            ItemICon.texture = tex;
        }
        else
        {
            Debug.LogError(request.error);
        }
    }

    private static bool LocalFileAvailable(string file)
    {
        var info = new FileInfo(file);
        return info.Exists && info.Length > 0;
    }
}
