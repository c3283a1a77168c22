using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UnityEngine;
using Xunit;

public class TextureFileTests
{
    [Fact]
    public void CutTexturesMakesOneTexturePerCutWithItsPixels()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        using (var bmp = new Bitmap(4, 2))
        {
            using (var g = System.Drawing.Graphics.FromImage(bmp))
                g.Clear(System.Drawing.Color.Blue);
            bmp.SetPixel(3, 0, System.Drawing.Color.Red);   // top right of the image
            bmp.Save(file, ImageFormat.Png);
        }
        try
        {
            var cuts = new[] { new TextureCutInfo { x = 0, y = 0, width = 1, height = 2 }, new TextureCutInfo { x = 2, y = 0, width = 2, height = 2 } };

            var textures = MultipleTextureProvider.CutTextures(file, cuts);

            Assert.Equal(2, textures.Length);
            var right = (Texture2D)textures[1];
            Assert.Equal(2, right.width);
            Assert.Equal(2, right.height);
            // Unity's rows run bottom-up, so the image's top row is y = 1.
            Assert.Equal(new Color32(255, 0, 0, 255), right.GetPixels32()[1 * 2 + 1]);
            Assert.Equal(new Color32(0, 0, 255, 255), ((Texture2D)textures[0]).GetPixels32()[0]);
        }
        finally
        {
            File.Delete(file);
        }
    }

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
