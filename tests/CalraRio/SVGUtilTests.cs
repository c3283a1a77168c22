/*
 * Renders a 20×10 SVG with a red square over its left half. It checks that the PNG keeps the
 * document size, paints the square opaque red and leaves the rest transparent.
 */
using System.Drawing;
using System.IO;
using CalraRio.SVG;
using Xunit;

public class SVGUtilTests
{
    [Fact]
    public void SVG2PngRendersTheShapesIntoAPngOfTheDocumentsSize()
    {
        const string svg = "<svg xmlns='http://www.w3.org/2000/svg' width='20' height='10'>" +
                           "<rect x='0' y='0' width='10' height='10' fill='#ff0000'/></svg>";

        var png = SVGUtil.SVG2Png(svg);

        using (var bitmap = new Bitmap(new MemoryStream(png)))
        {
            Assert.Equal(20, bitmap.Width);
            Assert.Equal(10, bitmap.Height);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            Assert.Equal(0, bitmap.GetPixel(15, 5).A);
        }
    }
}
