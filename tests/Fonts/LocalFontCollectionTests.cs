/*
 * UnityFontCollectionLocal(dir).GetFonts scans a folder and its subfolders for font files. It
 * matches .ttf, .otf and .ttc in any letter case and skips other or missing extensions. Each
 * result carries the file name as DisplayName, the full path as SourceFile, and a loaded
 * UnityFont. A folder that no longer exists yields an empty list.
 */
using System.IO;
using System.Linq;
using Xunit;

public class LocalFontCollectionTests
{
    [Fact]
    public void ALocalFolderYieldsItsFontFilesFromEverySubfolder()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            foreach (var name in new[] { "a.ttf", "sub/B.OTF", "c.ttc", "readme.txt", "noext" })
                File.WriteAllBytes(Path.Combine(dir, name), new byte[4]);

            var fonts = new UnityFontCollectionLocal(dir).GetFonts();

            // The ordinal sort puts uppercase B first, so this check does not depend on scan
            // order.
            Assert.Equal(new[] { "B.OTF", "a.ttf", "c.ttc" }, fonts.Select(f => f.Info.DisplayName).OrderBy(n => n, System.StringComparer.Ordinal));
            var b = fonts.Single(f => f.Info.DisplayName == "B.OTF");
            Assert.Equal(Path.Combine(dir, "sub", "B.OTF"), b.Info.SourceFile);
            Assert.NotNull(b.UnityFont);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
        Assert.Empty(new UnityFontCollectionLocal(dir).GetFonts());
    }
}
