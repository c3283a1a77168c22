/*
 * Checks isInsideFolder, which decides whether a zip entry path, taken relative to the extract
 * folder, stays within it. Paths that step out and back in are accepted, and paths that end
 * outside are refused.
 */
using System.IO;
using Xunit;

public class StaticSceneZipEntryTests
{
    static bool Inside(string baseDir, string entry) => (bool)UiKit.Call(typeof(Editor3D_StaticFunctions), "isInsideFolder", baseDir, entry);

    [Fact]
    public void AnImportedSceneEntryMustStayInsideTheExtractFolder()
    {
        string tmp = Path.Combine(Path.GetTempPath(), "scene");
        Assert.True(Inside(tmp, "dependence/abc"));
        Assert.True(Inside(tmp, "a/../dependence/abc"));
        // A sibling folder whose name begins with the same text still counts as outside.
        Assert.False(Inside(tmp, "../scene2/abc"));
        Assert.False(Inside(tmp, "../../etc/passwd"));
    }
}
