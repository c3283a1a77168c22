using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs5
{
    [Collection("UnityEngine loop")]
    public class CanvasLayerAnimateBarTests
    {
        static CanvasLayerAnimateInfoClipBlock Block(string name, GameObject parent)
        {
            var block = UiKit.Add<CanvasLayerAnimateInfoClipBlock>(name, parent);
            UiKit.Add<Text>("text", block.gameObject);
            return block;
        }

        [Fact]
        public void ALayersShowAndHideAnimationsSpanTheBarAndReadBackAsTimes()
        {
            var bar = UiKit.Add<CanvasLayerAnimateInfoClip>("anim info");
            var left = Block("left", bar.gameObject);
            var right = Block("right", bar.gameObject);
            var body = UiKit.Add<RectTransform>("body", bar.gameObject);
            UiKit.Set(bar, "left", left);
            UiKit.Set(bar, "right", right);
            UiKit.Set(bar, "body", body);
            float px = Player.Time2Pixel;
            try
            {
                Player.Offset = 1;
                Kit.Call(bar, "SetBegin", new icanim_InstanceShowCanvas("layer", 2f, 3f));
                Kit.Call(bar, "SetExit", new icanim_InstanceHideCanvas("layer", 9f, 10.5f));

                Assert.Equal(3 * px, bar.Rect.anchoredPosition.x, 3);
                Assert.Equal(8.5f * px, bar.Rect.sizeDelta.x, 3);
                Assert.Equal(1 * px, left.GetLength(), 3);
                Assert.Equal(1.5f * px, right.GetLength(), 3);
                Assert.Equal(new Vector2(1 * px, 0), body.offsetMin);
                Assert.Equal(new Vector2(1.5f * px, 0), body.offsetMax);
                Assert.Equal("显示", left.GetComponentInChildren<Text>().text);

                var times = bar.GetStartEnd();
                Assert.Equal(2f, times[0], 3);
                Assert.Equal(10.5f, times[1], 3);
                var fades = bar.GetABLength();
                Assert.Equal(1f, fades[0], 3);
                Assert.Equal(1.5f, fades[1], 3);
            }
            finally
            {
                Player.Offset = 0;
                Object.DestroyImmediate(bar.gameObject);
            }
        }
    }
}
