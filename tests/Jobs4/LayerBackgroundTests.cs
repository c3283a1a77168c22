using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class LayerBackgroundTests
    {
        [Fact]
        public void ALayersBackgroundColourIsOfferedOnlyWhileItsBackgroundIsShown()
        {
            var layer = UiKit.Add<CanvasLayerCustom>("layer");
            var background = UiKit.Add<Image>("background", layer.gameObject);
            UiKit.Set(layer, "backGroundImage", background);
            try
            {
                var shown = layer.GetProperties();
                Assert.Equal(2, shown.Length);
                var enable = (GaldaNix_bool)shown[0];
                var colour = (GaldaNix_Color)shown[1];
                Assert.Equal("启用背景图像", enable.FieldName);
                Assert.Equal("背景颜色", colour.FieldName);
                Assert.True(enable.Get());
                colour.Set(new Color(0, 0, 1, 0.5f));
                Assert.Equal(new Color(0, 0, 1, 0.5f), background.color);
                Assert.Equal(background.color, colour.Get());

                enable.Set(false);
                Assert.False(background.gameObject.activeSelf);
                var hidden = layer.GetProperties();
                Assert.IsType<GaldaNix_bool>(Assert.Single(hidden));
            }
            finally
            {
                Object.DestroyImmediate(layer.gameObject);
            }
        }
    }
}
