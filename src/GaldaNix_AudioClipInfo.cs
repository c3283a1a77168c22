/*
 * Property that stores a VisionAudioSource at construction and reports the type key
 * "audioclipinfo".
 */
using UnityEngine;
using TalbevikCor;

public class GaldaNix_AudioClipInfo : Property<int>
{
    VisionAudioSource audio;

    public GaldaNix_AudioClipInfo(VisionAudioSource audio)
    {
        this.audio = audio;
    }
    public override string PropertyType
    {
        get
        {
            return "audioclipinfo";
        }
    }
}
