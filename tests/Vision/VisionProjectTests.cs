/*
 * Shows that a package looks entries up in IndexItems by exact, case-sensitive path, while
 * GetEntries on a package and on a new scene returns nothing.
 */
using Xunit;

public class VisionProjectTests
{
    [Fact]
    public void APackageFindsItsIndexedEntryByExactPathAndAnOldSceneFileListsNothing()
    {
        var package = new VisionProjectPackageMemory();
        var scene = new SaveLoadEntry { path = "scenes/main.vsen" };
        package.IndexItems.Add(new SaveLoadEntry { path = "scenes/intro.vsen" });
        package.IndexItems.Add(scene);

        Assert.Same(scene, package["scenes/main.vsen"]);
        Assert.Null(package["Scenes/Main.vsen"]);
        Assert.Empty(package.GetEntries());
        Assert.Empty(new VisionScene().GetEntries());
    }
}
