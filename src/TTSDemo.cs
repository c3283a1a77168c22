/*
 * Holds two static strings in a class marked obsolete as an error, so any code that uses it fails
 * to compile.
 */
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete("Using Logined user and dynamic token instead", true)]
public class TTSDemo
{
    internal static string token = "<TTS_TOKEN>";
    internal static string hinxid = "<TALBEVIK_ID>";
}
