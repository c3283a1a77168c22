/*
 * RawFile writes each pixel's red byte row by row and reads them back given width and height; here
 * red is x*10 + y*100, so 0, 10, 20 then 100, 110, 120. A missing file reads as null.
 */
using System.Drawing;
using System.IO;
using DigPlus.Image;
using Xunit;

public class RawFileTests
{
    [Fact]
    public void ABitmapIsWrittenAsItsRedChannelAndReadBack()
    {
        var bmp = new Bitmap(3, 2);
        for (int y = 0; y < 2; y++)
            for (int x = 0; x < 3; x++)
                bmp.SetPixel(x, y, Color.FromArgb(255, x * 10 + y * 100, 7, 9));
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        var raw = new RawFile();
        raw.Write(path, new FastBitmap(bmp));

        Assert.Equal(new byte[] { 0, 10, 20, 100, 110, 120 }, new RawFile().Read(path, 3, 2));
    }

    [Fact]
    public void AMissingFileReadsAsNull()
    {
        Assert.Null(new RawFile().Read(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), 2, 2));
    }
}
