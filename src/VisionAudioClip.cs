using UnityEngine;

/// <summary>
/// Wraps an AudioClip together with playback options.
/// </summary>
public class VisionAudioClip
{
    /// <summary>
    /// 自带的原始剪辑
    /// </summary>
    public AudioClip clip;
    /// <summary>
    /// 非立体声
    /// </summary>
    public bool is2DSource { get; set; }
    /// <summary>
    /// 循环播放
    /// </summary>
    public bool LoopPlay { get; set; }
    /// <summary>
    /// 是否淡入
    /// </summary>
    public bool FadeIn { get; set; }
    /// <summary>
    /// 是否淡出
    /// </summary>
    public bool FadeOut { get; set; }
    /// <summary>
    /// Has no effect on Length.
    /// </summary>
    public float LoopTime { get; set; } = 1;
    /// <summary>
    /// 播放音量
    /// </summary>
    public float Volume { get; set; } = 1;
    /// <summary>
    /// 播放长度
    /// </summary>
    public float Length
    {
        get
        {
            // A looping clip reports length 0; a null clip throws when not looping.
            return LoopPlay == false ? this.clip.length : 0;
        }
    }
    class AudioSourceConfig
    {

        public bool Mute { get; set; }
        public float Pitch { get; set; }

        public float Stereo { get; set; }
        public float Spatial { get; set; }
        public float ReverbZone { get; set; }
        public float Volume { get; set; } = 1;
    }
}
