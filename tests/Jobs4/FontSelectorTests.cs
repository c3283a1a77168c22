using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class FontSelectorTests
    {
        [Fact]
        public void APickedFontGoesToTheCallerOnceAndClosesThePicker()
        {
            var selector = UiKit.Add<VAeditorFontSelector>("font selector");
            UiKit.Set(selector, "closeMask", UiKit.Add<Button>("mask", selector.gameObject));
            try
            {
                EngineLoop.RunFrame(0.02f);
                Assert.Same(selector, VAeditorFontSelector.instance);
                Assert.False(selector.gameObject.activeSelf);

                UnityFontInfo picked = null;
                int calls = 0;
                Jobs0Kit.Call(selector, "SetOn", (System.Action<UnityFontInfo>)(f => { picked = f; calls++; }));
                Assert.True(selector.gameObject.activeSelf);
                var song = new UnityFontInfo { DisplayName = "宋体", CN_Support = true };
                VAeditorFontSelector.SelectFont(song);
                Assert.Same(song, picked);
                Assert.False(selector.gameObject.activeSelf);

                VAeditorFontSelector.SelectFont(new UnityFontInfo { DisplayName = "Arial" });
                Assert.Equal(1, calls);
            }
            finally
            {
                Object.DestroyImmediate(selector.gameObject);
            }
            Assert.Null(VAeditorFontSelector.instance);
        }
    }
}
