/*
 * After one frame, a RawImageXVideoPlayer object must hold a looping VideoPlayer whose target
 * RenderTexture is also the RawImage's texture, sized from the RectTransform. The second test
 * gives the player a one-second WAV as its url. Its length stays 0 until a frame has passed, and
 * two 0.6 s frames run past the end so playback stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The project's scripts that use UnityEngine.Video, driven by the stand-in's frame loop.
[Collection("UnityEngine loop")]
public class VideoJobsTests
{
    [Fact]
    public void RawImageXVideoPlayerRendersALoopingVideoIntoATextureOfItsRectSize()
    {
        var go = new GameObject("video", typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(320f, 180f);
        go.AddComponent<RawImageXVideoPlayer>();
        try
        {
            EngineLoop.RunFrame(0.02f);

            var player = go.GetComponent<VideoPlayer>();
            var texture = (RenderTexture)go.GetComponent<RawImage>().texture;
            Assert.True(player.isLooping);
            Assert.Same(texture, player.targetTexture);
            Assert.Equal(320, texture.width);
            Assert.Equal(180, texture.height);
        }
        finally
        {
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void APreparedLocalFileHasItsLengthAndPlayStopsAtTheEnd()
    {
        var file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(file, AudioFileImportTests.Wav(8000, 8000));   // 1 s
        var player = new GameObject("video").AddComponent<VideoPlayer>();
        try
        {
            player.playOnAwake = false;
            player.url = file;
            player.Play();
            Assert.Equal(0, player.length);
            EngineLoop.RunFrame(0.02f);
            Assert.Equal(1, player.length, 2);
            // 0.02 s plus 1.2 s is more than the 1 s length, yet the time asserted afterwards is
            // 1, not 1.22.
            EngineLoop.RunFrame(0.6f);
            EngineLoop.RunFrame(0.6f);
            Assert.False(player.isPlaying);
            Assert.Equal(1, player.time, 2);
        }
        finally
        {
            Object.DestroyImmediate(player.gameObject);
            System.IO.File.Delete(file);
        }
    }
}
