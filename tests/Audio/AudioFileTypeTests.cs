/*
 * Calls AudioClipUtil's ExtensionToAudioType by name: .mp3 and .MP4 both map to MPEG, .ogg to
 * OGGVORBIS and .WAV to WAV, while a mixed-case .Mp3 or an unlisted .flac gives UNKNOWN.
 */
using UnityEngine;
using Xunit;

public class AudioFileTypeTests
{
    static AudioType TypeOf(string ext) => (AudioType)UiKit.Call(typeof(AudioClipUtil), "ExtensionToAudioType", ext);

    [Fact]
    public void AnAudioFilesExtensionPicksTheDecoderAndMixedCaseIsUnknown()
    {
        Assert.Equal(AudioType.MPEG, TypeOf(".mp3"));
        Assert.Equal(AudioType.MPEG, TypeOf(".MP4"));
        Assert.Equal(AudioType.OGGVORBIS, TypeOf(".ogg"));
        Assert.Equal(AudioType.WAV, TypeOf(".WAV"));
        Assert.Equal(AudioType.UNKNOWN, TypeOf(".Mp3"));
        Assert.Equal(AudioType.UNKNOWN, TypeOf(".flac"));
    }
}
