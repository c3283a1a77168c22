/*
 * Calls a native audio-mixing function once at startup with fixed paths under Temp. It logs
 * whether the library file exists and logs the returned pointer.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class testMixAudio : MonoBehaviour
{
	const string dllFile = @"Managed\LibAV\VideoBase.dll";
	[DllImport(dllFile, EntryPoint = "block_mixing_audio")]
	public static extern System.IntPtr block_mixing_audio(
		string output_file,
		string link_audio_list,
		string root_path
	);

	// Start is called before the first frame update
	void Start()
	{
		string tempfolder = "Temp";
		// These relative backslash paths resolve against the working directory.
		string audiocfg_file = "Temp\\audiocfg";
		string result_wav_file = "Temp\\mxaudio.wav";
		Debug.Log(File.Exists(dllFile));
		Debug.LogError(block_mixing_audio(result_wav_file, audiocfg_file, tempfolder));
	}

}
