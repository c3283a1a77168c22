/*
 * Both tests point the static directory field of LocalResourcesProvider at a fresh temp folder by
 * reflection and restore the old value in finally, so later tests see the original folder. The
 * first lays out a 4x2 texture sheet with a .meta JSON of two rectangles and expects one texture
 * per rectangle, named with a 1-based suffix. It also checks that the provider creates its
 * standard folders and skips audio info. The second starts on a folder with no Textures subfolder.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Vision.RRRP.ResourcesModel;
using Xunit;

[Collection("UnityEngine loop")]
public class LocalResourcesTests
{
    [Fact]
    public void TheLocalProviderMakesItsFoldersAndOffersTheCutsOfEachTextureSheet()
    {
        var old = UiKit.Get(typeof(LocalResourcesProvider), "directory");
        // The trailing slash lets the paths below be joined by plain concatenation, as in dir +
        // "Audios".
        var dir = Path.Combine(Path.GetTempPath(), "localresources_" + Path.GetRandomFileName()) + "/";
        var textures = Directory.CreateDirectory(dir + "Textures/walls").FullName;
        using (var bmp = new Bitmap(4, 2))
            bmp.Save(Path.Combine(textures, "brick.png"), System.Drawing.Imaging.ImageFormat.Png);
        // Two 2x2 rectangles side by side, at x 0 and x 2, cover the 4x2 sheet, giving the cuts
        // brick_1 and brick_2.
        File.WriteAllText(Path.Combine(textures, "brick.png.meta"),
            "[{\"x\":0,\"y\":0,\"width\":2,\"height\":2},{\"x\":2,\"y\":0,\"width\":2,\"height\":2}]");
        // large local resources are off: audio is not scanned, so no info file is written
        Directory.CreateDirectory(dir + "Audios");
        File.WriteAllText(dir + "Audios/a.ogg", "");
        UiKit.Set(typeof(LocalResourcesProvider), "directory", dir);
        try
        {
            var provider = new LocalResourcesProvider();

            var cuts = provider.Get<ResourceContentTexture>();
            Assert.Equal(new[] { "brick_1", "brick_2" }, cuts.Select(c => c.DisplayName));
            // The second cut is one 2-pixel-wide rectangle, not the whole 4-pixel sheet.
            Assert.Equal(2, cuts[1].texture.width);
            Assert.Empty(provider.GetAudios());
            Assert.False(File.Exists(dir + "Audios/a.ogg.info"));
            foreach (var folder in new[] { "Characters", "Scenes", "Objects", "Texts", "Particles", "Subtitles", "FontPresets" })
                Assert.True(Directory.Exists(dir + folder), folder);
            // The Objects folder was only just created and holds no model files.
            Assert.Empty(provider.Get<ResourceContentObjectFile>());
        }
        finally
        {
            UiKit.Set(typeof(LocalResourcesProvider), "directory", old);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TheLocalProviderStartsOnADataFolderWithoutTextures()
    {
        var old = UiKit.Get(typeof(LocalResourcesProvider), "directory");
        // The folder exists but is empty, so the provider must create Textures itself.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "localresources_" + Path.GetRandomFileName())).FullName + "/";
        UiKit.Set(typeof(LocalResourcesProvider), "directory", dir);
        try
        {
            var provider = new LocalResourcesProvider();

            Assert.Empty(provider.Get<ResourceContentTexture>());
            Assert.True(Directory.Exists(dir + "Textures"));
        }
        finally
        {
            UiKit.Set(typeof(LocalResourcesProvider), "directory", old);
            Directory.Delete(dir, true);
        }
    }
}
