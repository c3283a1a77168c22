using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class MusicListRowTests
    {
        [Fact]
        public void AMusicRowShowsItsLengthAndShortenedNameAndSwapsToItsButtonsOnHover()
        {
            var row = UiKit.Add<backgroundMusicListLi>("row");
            var duration = UiKit.Add<Text>("duration", row.gameObject);
            var title = UiKit.Add<Text>("name", row.gameObject);
            var buttons = UiKit.Add<RectTransform>("buttons", row.gameObject);
            UiKit.Set(row, "durationInfoTex", duration);
            UiKit.Set(row, "clipNameField", title);
            foreach (var name in new[] { "export", "play", "pause", "setting", "delete" })
                UiKit.Set(row, name, UiKit.Add<Button>(name, buttons.gameObject));
            try
            {
                EngineLoop.RunFrame(0.02f);
                Assert.False(buttons.gameObject.activeSelf);
                Assert.True(duration.gameObject.activeSelf);

                row.SetItem(new BackgroundMusicClip { bgmName = "夏日清晨的海边微风与鸟鸣声", length = 75.5f });
                Assert.Equal("01:15.30", duration.text);
                Assert.Equal("夏日清晨的海边微风与鸟鸣声", title.text);
                row.SetItem(new BackgroundMusicClip { bgmName = "A Very Long Background Track Name", length = 3 });
                Assert.Equal("A Very Long B...", title.text);

                row.OnPointerEnter(UiKit.Pointer());
                Assert.True(buttons.gameObject.activeSelf);
                Assert.False(duration.gameObject.activeSelf);
                row.OnPointerExit(UiKit.Pointer());
                Assert.False(buttons.gameObject.activeSelf);
                Assert.True(duration.gameObject.activeSelf);
            }
            finally
            {
                Object.DestroyImmediate(row.gameObject);
            }
        }
    }
}
