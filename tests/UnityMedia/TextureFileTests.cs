/*
 * Tests FileTGA.LoadTGA on an uncompressed image with an 18-byte header: 24-bit pixels are read as
 * blue, green, red with alpha 255, and a 16-bit depth makes it throw.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TextureFileTests
{
    [Fact]
    public void TgaPixelsAreReadWithTheFirstByteAsBlue()
    {
        var header = new byte[18];
        header[12] = 2;     // width 2
        header[14] = 1;     // height 1
        header[16] = 24;    // bits per pixel
        var data = new byte[] { 10, 20, 30, 40, 50, 60 };
        var stream = new MemoryStream();
        stream.Write(header, 0, header.Length);
        stream.Write(data, 0, data.Length);
        stream.Position = 0;

        var tex = FileTGA.LoadTGA(stream);

        // The first pixel's bytes 10, 20, 30 become r=30, g=20, b=10.
        Assert.Equal(new[] { new Color32(30, 20, 10, 255), new Color32(60, 50, 40, 255) }, tex.GetPixels32());
    }

    [Fact]
    public void TgaOfAnotherDepthIsRefused()
    {
        var header = new byte[18];
        header[12] = 1;
        header[14] = 1;
        header[16] = 16;

        var e = Assert.Throws<System.Exception>(() => FileTGA.LoadTGA(new MemoryStream(header)));
        Assert.Contains("non 32/24 bit", e.Message);
    }
}
