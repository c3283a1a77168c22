/*
 * A single, lazily created AudioSource host previews clips and can run one callback when playback
 * stops. GetAudioPreviewer returns the live instance or builds a new GameObject. Update polls for
 * the end of playback, and Play fires any pending callback early when it cuts a clip short.
 */
using System;
using UnityEngine;

public class AudioClipUtilPreviewer : MonoBehaviour
{
    public static AudioClipUtilPreviewer GetAudioPreviewer()
    {
        return CreateInstance();
    }

    /// <summary>
    /// Cleared in OnDestroy so the next request builds a new object; the Unity bool test in
    /// CreateInstance also treats a destroyed instance as missing.
    /// </summary>
    static AudioClipUtilPreviewer activeInstance;
    AudioSource player;

    private void OnDestroy()
    {
        activeInstance = null;
    }
    private Action onStopNextCall;
    // Update is called once per frame
    void Update()
    {
        // Set the callback together with or after Play; if it is set while nothing plays, it fires
        // on the next frame.
        if (onStopNextCall != null && player.isPlaying == false)
        {
            callbackAndClear();
        }
    }

    private void callbackAndClear()
    {
        onStopNextCall();
        this.onStopNextCall = null;
    }

    public void Play(AudioClip clip, float volume)
    {
        if (player.isPlaying)
        {
            player.Stop();
            if (onStopNextCall != null)
            {
                callbackAndClear();
            }
        }
        player.clip = clip;
        player.time = 0;
        player.volume = volume;
        player.Play();
    }

    static AudioClipUtilPreviewer CreateInstance()
    {
        if (activeInstance)
            return activeInstance;
        GameObject go = new GameObject("[audio preview player]");
        var instance = go.AddComponent<AudioClipUtilPreviewer>();
        instance.Init();
        return instance;
    }

    private void Init()
    {
        activeInstance = this;
        player = VisionHelper.RawComponent<AudioSource>(this);
        player.playOnAwake = false;
        player.loop = false;
    }

    internal void Pause()
    {
        if (player.isPlaying)
            player.Stop();
    }

    public void SetPreviewCallback(Action onStop)
    {
        this.onStopNextCall = onStop;
    }
}
