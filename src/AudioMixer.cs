/*
 * List of audio mix options that also carries the external mixer's path, its config file path, log
 * and error callbacks, and a progress handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioMixer : List<AudioMixOption>
{
	internal static string audiotools = "Managed/MixingAudio.exe";
	internal static string audioCfg = "Temp/audiocfg";

	public AudioMixLogHandler OnError;
	public AudioMixLogHandler OnLog;

	private Action<float> m_ProgressHandler;

    internal void AsignProgress(Action<float> handler)
    {
		this.m_ProgressHandler = handler;
    }
}
