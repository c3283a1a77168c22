/*
 * Renders SVG shapes through their markup to bitmaps and checks the arrow shapes' output and the
 * quad arrow's head-size config string.
 */
using System.Drawing;
using System.IO;
using CalraRio.SVG;
using Xunit;

public class SvgShapeTests
{
    /// <summary>
    /// A shape's ToString yields SVG markup, which is turned into PNG bytes and then into a bitmap.
    /// </summary>
    private static Bitmap Render(SVGShape shape) => new Bitmap(new MemoryStream(SVGUtil.SVG2Png(shape.ToString())));

    [Fact]
    public void ArrowShapesDrawAFilledBodyThroughTheCentreAndLeaveTheCornersClear()
    {
        var style = new StrokeStyle { Width = 0, Fill = UnityEngine.Color.red, Stroke = UnityEngine.Color.red };
        SVGShape[] shapes =
        {
            new SvgShape_LeftArrow(200, 100, style),
            new SvgShape_DoubleArrowHorizontal(200, 100, style),
            new SvgShape_DoubleArrowVertical(100, 200, style),
            new SvgShape_QuadAxisArrow(200, 200, style),
        };
        foreach (var shape in shapes)
        {
            using (var png = Render(shape))
            {
                Assert.Equal((int)shape.Width, png.Width);
                Assert.Equal(255, png.GetPixel(png.Width / 2, png.Height / 2).R);
                // For every shape, the pixel two in from the top-right corner must be fully
                // transparent.
                Assert.Equal(0, png.GetPixel(png.Width - 3, 2).A);
            }
        }
    }

    [Fact]
    public void TheQuadArrowKeepsItsHeadSizesThroughItsConfigAndIgnoresAShortOne()
    {
        var arrow = new SvgShape_QuadAxisArrow(100, 200, null);
        Assert.Equal("20 20 13.33333", arrow.GetConfig());
        var copy = new SvgShape_QuadAxisArrow(100, 200, null);
        copy.SetConfig("30 10 5");
        // A config with only two values is ignored, so the earlier three values remain.
        copy.SetConfig("1 2");
        Assert.Equal("30 10 5", copy.GetConfig());
    }
}
