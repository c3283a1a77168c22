/*
 * GetAudioPreviewer hands back one shared previewer. Playing again fires the callback of the
 * running preview first, so only "first;" is heard. The one-second clip, 8000 samples at 8000 Hz,
 * has not ended after 0.4 s but has after a further 0.7 s, firing "second;". The 0.5 passed to
 * Play becomes the source's volume.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AudioPreviewTests
{
    [Fact]
    public void APreviewReportsItsEndAndANewPreviewEndsTheOldOneFirst()
    {
        var previewer = AudioClipUtilPreviewer.GetAudioPreviewer();
        var clip = AudioClip.Create("voice", 8000, 1, 8000, false);
        string heard = "";
        try
        {
            Assert.Same(previewer, AudioClipUtilPreviewer.GetAudioPreviewer());
            previewer.Play(clip, 0.5f);
            previewer.SetPreviewCallback(() => heard += "first;");
            previewer.Play(clip, 0.5f);
            Assert.Equal("first;", heard);

            previewer.SetPreviewCallback(() => heard += "second;");
            EngineLoop.RunFrame(0.4f);
            Assert.Equal("first;", heard);
            EngineLoop.RunFrame(0.7f);
            Assert.Equal("first;second;", heard);
            Assert.Equal(0.5f, previewer.GetComponent<AudioSource>().volume);
        }
        finally { Object.DestroyImmediate(previewer.gameObject); }
    }
}
