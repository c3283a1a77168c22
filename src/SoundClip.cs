/// <summary>
/// Timeline sound-range data: the source file, its hash, a display name, the length, volume, fade
/// times and looping, with the display text taken from AudioName. LocalAudioClip adds no members of
/// its own.
/// </summary>
public class SoundClip : ContentRange
{
    public float length;
    public string ReferenceSoundFile;
    public string md5;
    public string AudioName;
    public UnityEngine.AudioType type;

    internal override string GetDisplayText()
    {
        return AudioName;
    }

    public float volume = 1f;
    public float fadein = 0.2f;
    public float fadeout = 0.2f;
    public bool loop = true;
}

public class LocalAudioClip : SoundClip
{
}
