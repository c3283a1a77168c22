using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class GraphicRowTests
    {
        static CanvasLayerAnimateInfoClipBlock Block(string name, GameObject parent)
        {
            var block = UiKit.Add<CanvasLayerAnimateInfoClipBlock>(name, parent);
            UiKit.Add<Text>("label", block.gameObject);
            return block;
        }

        [Fact]
        public void AGraphicsRowSpansItsShowToHideAnimationsAndMovingTheBarRetimesTheGraphic()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var offset = Player.Offset;
            Player.Offset = 0;
            var holder = new GameObject("graphic holder", typeof(RectTransform));
            holder.SetActive(false);
            var logo = UiKit.Add<VisionImageBehaviour>("logo", holder);
            typeof(VisionGraphicBehaviour).GetProperty("referenceClip").SetValue(logo, new RawImageClip { start = 1, end = 4 });
            var row = UiKit.Add<Timeline_CanvasGraphic>("row");
            var bar = UiKit.Add<CanvasLayerAnimateInfoClip>("bar", row.gameObject);
            var show = Block("show", bar.gameObject);
            var hide = Block("hide", bar.gameObject);
            UiKit.Set(bar, "left", show);
            UiKit.Set(bar, "right", hide);
            UiKit.Set(bar, "body", UiKit.Add<RectTransform>("body", bar.gameObject));
            var title = UiKit.Add<InputField>("title", row.gameObject);
            title.gameObject.AddComponent<PopupTipsTextFollow>();
            UiKit.Set(row, "animInfo", bar);
            UiKit.Set(row, "titleField", title);
            try
            {
                EngineLoop.RunFrame(0.02f);
                Jobs0Kit.Call(row, "SetTarget", logo);
                Assert.Equal("logo", row.name);
                Assert.Equal("logo", title.text);
                Assert.Same(row, Jobs2Kit.Get(typeof(VisionGraphicBehaviour), "referenceTimeline", logo));
                Assert.Same(logo.ShowGraphicAnim, bar.StartAnim);
                Assert.Same(logo.HideGraphicAnim, bar.ExitAnim);
                Assert.Equal(1 * Player.Time2Pixel, bar.Rect.anchoredPosition.x, 2);
                Assert.Equal(3 * Player.Time2Pixel, bar.Rect.sizeDelta.x, 2);

                bar.Rect.anchoredPosition += new Vector2(Player.Time2Pixel, 0);
                Jobs0Kit.Call(bar, "UpdateAnimateInfoImmediately");
                Assert.Equal(2f, logo.referenceClip.start, 3);
                Assert.Equal(5f, logo.referenceClip.end, 3);
                Assert.Equal(2f, logo.ShowGraphicAnim.StartTime, 3);
            }
            finally
            {
                Player.Offset = offset;
                Object.DestroyImmediate(row.gameObject);
                Object.DestroyImmediate(holder);
            }
        }
    }
}
