/*
 * Drives the walk-segment popup with its Text and two InputFields wired in by field name. Enable
 * must show the popup with the segment's length and speed. Entering a speed must zero the length,
 * and entering a duration must clamp it to at least 0.01 and zero the speed. Text that is not a
 * plain number must change nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PathKeyPopupTests
{
    [Fact]
    public void AWalkSegmentTakesEitherADurationOrASpeedAndOnlyClampedNumbersApply()
    {
        var go = new GameObject("path key popup", typeof(RectTransform));
        // The object is kept inactive while components and fields are added, so the popup's Awake
        // runs only after its fields are set.
        go.SetActive(false);
        var popup = go.AddComponent<ChannelPathKeySamplePropertiesPopup>();
        var span = UiKit.Add<InputField>("span", go);
        var speed = UiKit.Add<InputField>("speed", go);
        UiKit.Set(popup, "pathLength", UiKit.Add<Text>("length", go));
        UiKit.Set(popup, "RunTimeSpan", span);
        UiKit.Set(popup, "RunSpeed", speed);
        go.SetActive(true);
        var editor = new SceneEditor();
        try
        {
            EngineLoop.RunFrame(0.02f);
            // After one frame the popup has hidden itself until Enable is called.
            Assert.False(go.activeSelf);

            var segment = new ChannelClip_MotivationClip { Length = 2, Speed = 1.5f };
            ChannelPathKeySamplePropertiesPopup.Enable(segment, 100);
            Assert.True(go.activeSelf);
            Assert.Equal(145f, ((RectTransform)go.transform).anchoredPosition.y, 3);
            Assert.Equal("2.00 s", span.text);
            Assert.Equal("1.50 m/s", speed.text);

            speed.onEndEdit.Invoke("3");
            Assert.Equal(0f, segment.Length);
            Assert.Equal(3f, segment.Speed);
            Assert.StartsWith("0.00", span.text);
            Assert.Equal("3.00 m/s", speed.text);

            span.onEndEdit.Invoke("-4");
            Assert.Equal(0.01f, segment.Length, 5);
            Assert.StartsWith("0.01", span.text);
            Assert.Equal(0f, segment.Speed);
            Assert.Equal("0.00 m/s", speed.text);

            // 带单位的文字不是数字: 什么都不改
            span.onEndEdit.Invoke("5.00 s");
            Assert.Equal(0.01f, segment.Length, 5);
        }
        finally
        {
            editor.Dispose();
            Object.DestroyImmediate(go);
        }
    }
}
