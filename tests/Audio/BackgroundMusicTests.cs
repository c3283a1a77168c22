/*
 * Checks two background music widgets built by hand: a backgroundMusicListLi row and the
 * backgroundMusicFloatingBar. The row shows a length and a shortened name and trades its length
 * text for its buttons while the pointer is over it. The bar registers itself with
 * backgroundMusicUtility, starts hidden, and when hidden again shrinks along with its fade.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using Xunit;

[Collection("UnityEngine loop")]
public class BackgroundMusicTests
{
    [Fact]
    public void AMusicRowShowsItsLengthAndShortenedNameAndSwapsToItsButtonsOnHover()
    {
        var row = UiKit.Add<backgroundMusicListLi>("row");
        var duration = UiKit.Add<Text>("duration", row.gameObject);
        var title = UiKit.Add<Text>("name", row.gameObject);
        var buttons = UiKit.Add<RectTransform>("buttons", row.gameObject).gameObject;
        UiKit.Set(row, "durationInfoTex", duration);
        UiKit.Set(row, "clipNameField", title);
        foreach (var name in new[] { "export", "play", "pause", "setting", "delete" })
            UiKit.Set(row, name, UiKit.Add<Button>(name, buttons));
        try
        {
            EngineLoop.RunFrame(0.02f);
            // Before any item is set, the buttons are hidden after the first frame.
            Assert.False(buttons.activeSelf);
            row.SetItem(new BackgroundMusicClip { bgmName = "夏日清晨的海边微风与鸟鸣声", length = 75.5f });
            // 75.5 s shows as "01:15.30": 1 minute, 15 seconds, then 30 for the half second.
            Assert.Equal("01:15.30", duration.text);
            Assert.Equal("夏日清晨的海边微风与鸟鸣声", title.text);
            row.SetItem(new BackgroundMusicClip { bgmName = "A Very Long Background Track Name" });
            // The 13-character name above is kept whole, while this 33-character one becomes its
            // first 13 characters and "...", 16 in all.
            Assert.Equal("A Very Long B...", title.text);
            row.OnPointerEnter(UiKit.Pointer());
            Assert.True(buttons.activeSelf && !duration.gameObject.activeSelf);
            row.OnPointerExit(UiKit.Pointer());
            Assert.True(!buttons.activeSelf && duration.gameObject.activeSelf);
        }
        finally { Object.DestroyImmediate(row.gameObject); }
    }

    [Fact]
    public void TheMusicBarStartsHiddenShowsPlaybackTimeAndShrinksToSixtyPercentBeforeHiding()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var before = UiKit.Get(typeof(backgroundMusicUtility), "floatBar");
        var bar = UiKit.Add<backgroundMusicFloatingBar>("bgm bar");
        bar.Rect.sizeDelta = new Vector2(200, 30);
        var time = UiKit.Add<Text>("time", bar.gameObject);
        UiKit.Set(bar, "timeInfoText", time);
        foreach (var name in new[] { "setting", "volume", "list", "deleteAll", "hidePanel" })
            UiKit.Set(bar, name, UiKit.Add<Button>(name, bar.gameObject));
        try
        {
            EngineLoop.RunFrame(0.02f);
            // After one frame the bar has registered itself as the utility's floatBar and hidden
            // itself.
            Assert.Same(bar, UiKit.Get(typeof(backgroundMusicUtility), "floatBar"));
            Assert.False(bar.gameObject.activeSelf);
            bar.SetActive(true);
            for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.02f);
            Assert.Equal(200f, bar.Rect.sizeDelta.x, 2);
            // The time text starts at 00:00 over Player.CaptureMaxLength as TimelineText formats
            // it.
            Assert.Equal("00:00 / " + TimelineText.GetTimeString(Player.CaptureMaxLength, true), time.text);

            bar.SetActive(false);
            EngineLoop.RunFrame(0.02f);
            EngineLoop.RunFrame(0.02f);
            var alpha = bar.GetComponent<CanvasGroup>().alpha;
            Assert.InRange(alpha, 0.6f, 0.99f);
            // While fading out, the width tracks the CanvasGroup alpha: 200 times alpha.
            Assert.Equal(alpha * 200, bar.Rect.sizeDelta.x, 2);
            // At most 40 frames of 0.02 s, 0.8 s in all, are allowed for the hide to finish.
            for (int i = 0; i < 40 && bar.gameObject.activeSelf; i++) EngineLoop.RunFrame(0.02f);
            Assert.False(bar.gameObject.activeSelf);
            // The hide ends at 60 % width: 0.6 × 200 = 120.
            Assert.Equal(120f, bar.Rect.sizeDelta.x, 2);
        }
        finally
        {
            Object.DestroyImmediate(bar.gameObject);
            UiKit.Set(typeof(backgroundMusicUtility), "floatBar", before);
        }
    }
}
