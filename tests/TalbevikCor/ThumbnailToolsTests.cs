/*
 * Encodes a blank 600 by 300 PNG, asks ThumbnailTools for a 240-pixel thumbnail and decodes the
 * result. The long side becomes 240 and the short side keeps the 2:1 shape, 300 * 240 / 600 = 120.
 * The output is still a PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TalbevikCor.Unity;
using Xunit;

public class ThumbnailToolsTests
{
    [Fact]
    public void ALargeImageShrinksToTheGivenLongSideKeepingItsShape()
    {
        byte[] png;
        using (var big = new Bitmap(600, 300))
        using (var ms = new MemoryStream())
        {
            big.Save(ms, ImageFormat.Png);
            png = ms.ToArray();
        }

        byte[] thumb = ThumbnailTools.GetByteArrayThumbnailData(png, 240, ThumbnailTools.Format.PNG);

        using (var img = Image.FromStream(new MemoryStream(thumb)))
        {
            Assert.Equal(240, img.Width);
            Assert.Equal(120, img.Height);
            Assert.Equal(ImageFormat.Png.Guid, img.RawFormat.Guid);
        }
    }
}
