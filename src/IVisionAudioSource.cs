/*
 * Exposes both the Unity AudioClip and its AudioContentClip, read-only.
 */
using UnityEngine;

/// <summary>
/// 时间轴上的一个声音来源：要播放的音频和它在时间轴上的片段。
/// </summary>
public interface IVisionAudioSource
{
    AudioClip audio { get; }
    AudioContentClip audioContent { get; }
}
