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
}
