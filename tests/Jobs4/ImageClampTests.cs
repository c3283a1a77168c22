using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class ImageClampTests
    {
        static Vector2 Clamp(Vector2 size, VisionImageBehaviour image)
        {
            var data = new VisionGraphicData { Size = size };
            typeof(VAEditor2D).GetMethod("clampSize", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { data, image });
            return data.Size;
        }

        [Fact]
        public void AnImportedImageIsScaledDownToAThirdOfItsCanvas()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(900, 600);
            var image = UiKit.Add<VisionImageBehaviour>("image", canvas);
            try
            {
                var wide = Clamp(new Vector2(600, 400), image);
                Assert.Equal(299.7f, wide.x, 2);
                Assert.Equal(199.8f, wide.y, 2);

                var tall = Clamp(new Vector2(100, 399.6f), image);
                Assert.Equal(50f, tall.x, 2);
                Assert.Equal(199.8f, tall.y, 2);

                Assert.Equal(new Vector2(120, 80), Clamp(new Vector2(120, 80), image));
            }
            finally
            {
                Object.DestroyImmediate(canvas);
            }
        }
    }
}
