/*
 * Builds a 4 by 2 PNG with System.Drawing and a JSON list of cut rectangles beside it, then reads
 * it through TextureMeta. Each rectangle becomes a texture in cuts; the right-hand one is found
 * under sheet_2. An identical sheet and JSON in another folder gives the same md5.
 */
using System.Drawing;
using System.IO;
using Xunit;

public class TextureMetaTests
{
    [Fact]
    public void ASheetIsCutIntoNumberedTexturesAndTheSameMetaGivesTheSameHash()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string sheet = Path.Combine(dir, "sheet.png");
        using (var bmp = new Bitmap(4, 2))
        {
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 2; y++)
                    bmp.SetPixel(x, y, x < 2 ? System.Drawing.Color.Red : System.Drawing.Color.Blue);
            bmp.SetPixel(3, 0, System.Drawing.Color.Lime);   // top right of the image
            bmp.Save(sheet, System.Drawing.Imaging.ImageFormat.Png);
        }
        // Both cuts start at y 0 with height 2, so each covers the full height; the second spans x
        // 2 to 3, the blue half.
        const string cuts = "[{\"x\":0,\"y\":0,\"width\":2,\"height\":2},{\"x\":2,\"y\":0,\"width\":2,\"height\":2}]";
        File.WriteAllText(sheet + ".json", cuts);
        string copyDir = Directory.CreateDirectory(Path.Combine(dir, "copy")).FullName;
        File.Copy(sheet, Path.Combine(copyDir, "sheet.png"));
        File.WriteAllText(Path.Combine(copyDir, "sheet.png.json"), cuts);

        var meta = new TextureMeta(sheet + ".json");

        Assert.Equal("sheet", meta.textureName);
        var right = (UnityEngine.Texture2D)meta.cuts["sheet_2"];
        Assert.Equal(2, right.width);
        var pixels = right.GetPixels32();
        // pixels[0] is the bottom-left of the right cut, image pixel (2,1), which is blue.
        Assert.Equal(new UnityEngine.Color32(0, 0, 255, 255), pixels[0]);
        // The engine's rows run bottom-up, so the image's top row is y = 1.
        Assert.Equal(new UnityEngine.Color32(0, 255, 0, 255), pixels[1 * right.width + 1]);
        // The copy sits in a different folder, so the hash does not depend on the path.
        Assert.Equal(meta.md5, new TextureMeta(Path.Combine(copyDir, "sheet.png.json")).md5);
    }
}
