using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class MusicBarTests
    {
        [Fact]
        public void TheMusicBarStartsHiddenFadesAndShrinksToSixtyPercentBeforeHidingAndShowsPlaybackTime()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var registered = typeof(backgroundMusicUtility).GetField("floatBar", BindingFlags.Static | BindingFlags.NonPublic);
            var before = registered.GetValue(null);
            var bar = UiKit.Add<backgroundMusicFloatingBar>("bgm bar");
            bar.Rect.sizeDelta = new Vector2(200, 30);
            var time = UiKit.Add<Text>("time", bar.gameObject);
            UiKit.Set(bar, "timeInfoText", time);
            foreach (var name in new[] { "setting", "volume", "list", "deleteAll", "hidePanel" })
                UiKit.Set(bar, name, UiKit.Add<Button>(name, bar.gameObject));
            try
            {
                EngineLoop.RunFrame(0.02f);
                Assert.Same(bar, registered.GetValue(null));
                Assert.False(bar.gameObject.activeSelf);

                bar.SetActive(true);
                for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.02f);
                Assert.True(bar.gameObject.activeSelf);
                Assert.Equal(200f, bar.Rect.sizeDelta.x, 2);
                Assert.Equal("00:00 / " + TimelineText.GetTimeString(Player.CaptureMaxLength, true), time.text);

                bar.SetActive(false);
                EngineLoop.RunFrame(0.02f);
                EngineLoop.RunFrame(0.02f);
                Assert.True(bar.gameObject.activeSelf);
                var group = bar.GetComponent<CanvasGroup>();
                Assert.InRange(group.alpha, 0.6f, 0.99f);
                Assert.Equal(group.alpha * 200, bar.Rect.sizeDelta.x, 2);
                for (int i = 0; i < 40 && bar.gameObject.activeSelf; i++) EngineLoop.RunFrame(0.02f);
                Assert.False(bar.gameObject.activeSelf);
                Assert.Equal(0.6f, group.alpha, 3);
                Assert.Equal(120f, bar.Rect.sizeDelta.x, 2);
            }
            finally
            {
                Object.DestroyImmediate(bar.gameObject);
                registered.SetValue(null, before);
            }
        }
    }
}
