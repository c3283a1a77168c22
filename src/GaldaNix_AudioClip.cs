/*
 * Property that wraps a Unity AudioSource, given directly or taken from a VisionAudioSource at
 * construction. GetAudioSource returns that same source, which the audio drawer reads for
 * playback.
 */
using UnityEngine;
using TalbevikCor;

public class GaldaNix_AudioClip : Property<int>
{
    AudioSource audio;

    public GaldaNix_AudioClip(VisionAudioSource audio)
    {
        this.audio = audio.GetUnityAudioSource();
    }

    public GaldaNix_AudioClip(AudioSource audio)
    {
        this.audio = audio;
    }

    public override string PropertyType
    {
        get
        {
            return "audioclip";
        }
    }

    internal AudioSource GetAudioSource()
    {
        return audio;
    }
}
