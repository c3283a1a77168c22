/*
 * Copies AudioSource settings into plain properties and writes them back. AsignFrom takes a
 * snapshot from a live source and SetTo applies the stored values to any source, so one
 * configuration can be saved and restored onto another source. The parameterless constructor
 * leaves every number at zero and every flag false, so calling SetTo with an unfilled instance
 * sets volume, pitch and both distances to zero.
 */
using UnityEngine;

public class AudioSourceConfig
{
    public bool loop { get; set; }
    public bool ignoreListenerVolume { get; set; }
    public float panStereo { get; set; }
    public float spatialBlend { get; set; }
    public bool spatialize { get; set; }
    public bool spatializePostEffects { get; set; }
    public float reverbZoneMix { get; set; }
    public bool bypassEffects { get; set; }
    public bool bypassListenerEffects { get; set; }
    public bool bypassReverbZones { get; set; }
    public float dopplerLevel { get; set; }
    public float spread { get; set; }
    public int priority { get; set; }
    public bool mute { get; set; }
    public float minDistance { get; set; }
    public float maxDistance { get; set; }
    /// <summary>
    /// Playback position in PCM samples, so SetTo also seeks the source to the saved position.
    /// </summary>
    public int timeSamples { get; set; }
    public float pitch { get; set; }
    public float volume { get; set; }

    public AudioSourceConfig()
    {
    }

    /// <summary>
    /// Fills the snapshot at once; with a missing source AsignFrom only logs, and every property
    /// stays at its default.
    /// </summary>
    public AudioSourceConfig(AudioSource souce)
    {
        AsignFrom(souce);
    }

    /// <summary>
    /// Does no null check on the source. Every field that AsignFrom reads is written back, so an
    /// AsignFrom followed by SetTo round-trips the settings.
    /// </summary>
    public void SetTo(AudioSource souce)
    {
        souce.loop = loop;
        souce.ignoreListenerVolume = ignoreListenerVolume;
        souce.spatialize = spatialize;
        souce.spatializePostEffects = spatializePostEffects;
        souce.bypassEffects = bypassEffects;
        souce.bypassListenerEffects = bypassListenerEffects;
        souce.bypassReverbZones = bypassReverbZones;
        souce.mute = mute;
        souce.timeSamples = timeSamples;
        souce.priority = priority;

        souce.panStereo = panStereo;
        souce.spatialBlend = spatialBlend;
        souce.reverbZoneMix = reverbZoneMix;
        souce.dopplerLevel = dopplerLevel;
        souce.spread = spread;
        souce.minDistance = minDistance;
        souce.maxDistance = maxDistance;

        souce.pitch = pitch;
        souce.volume = volume;
    }

    public void AsignFrom(AudioSource souce)
    {
        // Uses Unity's object truth test, so a destroyed source is rejected as well as a null
        // reference. In that case the existing values are left unchanged.
        if (!souce)
        {
            Debug.LogError("asign from empty");
            return;
        }

        loop = souce.loop;
        ignoreListenerVolume = souce.ignoreListenerVolume;
        spatialize = souce.spatialize;
        spatializePostEffects = souce.spatializePostEffects;
        bypassEffects = souce.bypassEffects;
        bypassListenerEffects = souce.bypassListenerEffects;
        bypassReverbZones = souce.bypassReverbZones;
        mute = souce.mute;
        timeSamples = souce.timeSamples;
        priority = souce.priority;

        panStereo = souce.panStereo;
        spatialBlend = souce.spatialBlend;
        reverbZoneMix = souce.reverbZoneMix;
        dopplerLevel = souce.dopplerLevel;
        spread = souce.spread;
        minDistance = souce.minDistance;
        maxDistance = souce.maxDistance;

        pitch = souce.pitch;
        volume = souce.volume;
    }
}
