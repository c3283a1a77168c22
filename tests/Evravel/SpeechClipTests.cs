/*
 * Builds a subtitle-audio track that holds a five-second loaded clip, binds a speech block to a
 * clip running from 2 to 7 s, then sets the block's volume and rate properties and checks what
 * they write back into the speech clip.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SpeechClipTests
{
    [Fact]
    public void ASpeechBlocksRateSetsItsPitchAndLengthAndRateAndVolumeStayInTheirRanges()
    {
        var row = new GameObject("speech row", typeof(RectTransform));
        try
        {
            // While the row is inactive, Unity does not run Awake on the components added to it.
            row.SetActive(false);
            var track = row.AddComponent<Timeline_SubtitleAudio>();
            var source = new GameObject("source").AddComponent<VisionAudioSource>();
            source.transform.SetParent(row.transform);
            UiKit.Call(source, "Init", track);
            source.Prepare();
            UiKit.Set(track, "vAudioSource", source);
            // 5 × 8000 samples at 8000 Hz is a five-second clip, the same length as the 2–7 s
            // speech.
            UiKit.Set(track, "loadedTTSAudio", AudioClip.Create("speech", 5 * 8000, 1, 8000, false));

            var block = UiKit.Add<Timeline_SubtitleAudioClip>("block", row);
            UiKit.Set(block, "txtcomponent", UiKit.Add<Text>("text", block.gameObject));
            UiKit.Call(block, "SetParent", track);
            var speech = new TTSAudioClip { start = 2, end = 7, content = "你好" };
            UiKit.Call(block, "SetReference", speech);
            // The block's width is its five seconds times the timeline's time-to-position factor.
            Assert.Equal(5 * Player.Time2AnchoredPosition, ((RectTransform)block.transform).sizeDelta.x, 3);

            var props = block.GetProperties();
            var volume = (GaldaNix_Range)props[0];
            var rate = (GaldaNix_Range)props[1];
            // Rate 2 leaves 2.5 s after the start of 2, so end moves from 7 to 4.5; rate 5 then
            // leaves 2 s, giving an end of 4.
            rate.Value = 2;
            Assert.Equal(4.5f, speech.end, 4);
            Assert.Equal(2f, speech.pitch);
            Assert.Equal(2f, rate.Value);
            rate.Value = 5;
            Assert.Equal(4f, speech.end, 4);
            volume.Value = 0;
            // A volume of 0 is stored as 0.01.
            Assert.Equal(0.01f, speech.volume);
            // version reads 3 once the three property changes above have been made.
            Assert.Equal(3, speech.version);
            Assert.False(block.CanResize);
        }
        finally { Object.DestroyImmediate(row); }
    }
}
