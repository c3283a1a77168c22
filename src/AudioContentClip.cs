
/// <summary>
/// Timeline clip range with audio playback settings: volume, pitch, fade times and looping.
/// </summary>
public class AudioContentClip : ClipRange
{
    public float volume = 1f;

    public float pitch = 1f;

    public float fadein = 0.2f;

    public float fadeout = 0.2f;

    public bool loop = true;
}
