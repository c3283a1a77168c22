using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ImageImportTests
{
    [Fact]
    public void AnImportedPictureIsKeyedByItsMd5AndFoundAgainByKeyAndByTexturePastAFailedImport()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        using (var bmp = new System.Drawing.Bitmap(3, 2))
        {
            bmp.SetPixel(0, 0, System.Drawing.Color.Red);
            bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
        }
        try
        {
            // an import under a given id whose file is missing fails, and leaves its id behind
            Assert.Throws<FileNotFoundException>(() => GraphicSystemManager.CreateFrom(file + ".missing", "missing picture"));
            var data = GraphicSystemManager.CreateFrom(file);
            Assert.Equal(new Vector2Int(3, 2), data.OriginSize);
            // each byte in hex without a leading zero
            var expected = "";
            using (var s = File.OpenRead(file))
                foreach (var b in MD5.Create().ComputeHash(s)) expected += b.ToString("x");
            Assert.Equal(expected, data.ImageID);

            var tex = GraphicSystemManager.Get(data);
            Assert.Equal(3, tex.width);
            Assert.True(GraphicSystemManager.TryGet(tex, out var key));
            Assert.Equal(data.ImageID, key);
            Assert.False(GraphicSystemManager.TryGet(new Texture2D(1, 1), out key));
            Assert.Equal("", key);

            // an id the caller gives is kept; importing under it again replaces the texture
            var first = GraphicSystemManager.Get(GraphicSystemManager.CreateFrom(file, "logo"));
            var again = GraphicSystemManager.CreateFrom(file, "logo");
            Assert.Equal("logo", again.ImageID);
            Assert.NotSame(first, GraphicSystemManager.Get(again));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
