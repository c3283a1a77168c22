
/// <summary>
/// Audio timeline clip carrying its spoken text and a TTS task configuration.
/// </summary>
public class TTSAudioClip : AudioContentClip
{
    public string content;

    public  Evravel.TTS.Data.Task.TTSTaskConfiguration config;
}
