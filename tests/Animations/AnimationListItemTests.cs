/*
 * Builds an AnimationScrpits3DLi by hand, sets its outline, title and icon fields by name, and
 * checks what it shows and what it reports. The title is asserted only after a frame has run. The
 * outline is see-through at rest, turns 0x387AFF on hover and goes back on exit, and a click
 * passes the same AnimationInfo object to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationListItemTests
{
    [Fact]
    public void AnAnimationItemShowsItsNameOutlinesWhileHoveredAndHandsItselfToTheClick()
    {
        EditorMainKit.PutEditorData();
        var item = UiKit.Add<AnimationScrpits3DLi>("item");
        try
        {
            var outline = UiKit.Add<Image>("outline", item.gameObject);
            var title = UiKit.Add<Text>("title", item.gameObject);
            UiKit.Set(item, "outline", outline);
            UiKit.Set(item, "title", title);
            UiKit.Set(item, "icon", UiKit.Add<Image>("icon", item.gameObject));
            var wave = new AnimationInfo { Name = "挥手", Icon = "wave" };
            item.SetItem(wave);
            AnimationInfo clicked = null;
            UiKit.Call(item, "SetCallback", (System.Action<AnimationInfo>)(a => clicked = a));
            EngineLoop.RunFrame();
            Assert.Equal("挥手", title.text);
            Assert.Equal(0f, outline.color.a);

            item.OnPointerEnter(null);
            Assert.Equal(VisionHelper.ToColor(0x387AFF), outline.color);
            item.OnPointerExit(null);
            Assert.Equal(0f, outline.color.a);
            item.OnPointerClick(null);
            Assert.Same(wave, clicked);
        }
        finally { Object.DestroyImmediate(item.gameObject); }
    }
}
