/*
 * Lists a temporary folder tree through vDir. List splits one level into folders and files, and a
 * listed folder entry is listed again to reach its contents. Each file's FullName is relative to
 * the folder the listing started from, prefixed with that folder's name. A folder that does not
 * exist lists as empty instead of throwing.
 */
using System.IO;
using System.Linq;
using Xunit;

public class TempFileListTests
{
    [Fact]
    public void AFolderListsItsFoldersAndFilesWithNamesRelativeToTheListedRoot()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tempfilelist_" + Path.GetRandomFileName()));
        Directory.CreateDirectory(Path.Combine(dir.FullName, "shots"));
        File.WriteAllText(Path.Combine(dir.FullName, "shots", "take.v2.png"), "");
        try
        {
            var root = new vDir(dir);
            root.List(out var dirs, out var files);
            Assert.Empty(files);
            dirs.Single().List(out _, out files);
            var file = files.Single();
            // The expected name is the root folder's name, then shots, then the file, joined with
            // backslashes.
            Assert.Equal(dir.Name + "\\shots\\take.v2.png", file.FullName);
            // take.v2.png has two dots, and only the last one splits off the extension, giving
            // "take.v2" and ".png".
            Assert.Equal("take.v2", file.fileNameWithoutExtension);
            Assert.Equal(".png", file.fileExtension);

            // a folder that is not there gives empty lists
            new vDir(new DirectoryInfo(Path.Combine(dir.FullName, "gone"))).List(out dirs, out files);
            Assert.Empty(dirs);
            Assert.Empty(files);
        }
        finally
        {
            // The guard lets cleanup run even if the folder is already gone.
            if (Directory.Exists(dir.FullName)) dir.Delete(true);
        }
    }
}
