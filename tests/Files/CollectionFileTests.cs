/*
 * Writes a JSON file holding a two-item list into a fresh temp folder and checks that
 * VisionCollectionFile<string> reads the list and splits the file name into Name and Extension.
 */
using System.IO;
using Xunit;

[Collection("UnityEngine loop")]
public class CollectionFileTests
{
    [Fact]
    public void ACollectionFileReadsItsListAndTakesTheFilesName()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "colours.json");
        File.WriteAllText(file, "{\"list\":[\"red\",\"blue\"]}");
        try
        {
            var cf = new VisionCollectionFile<string>();
            cf.ReadFile(file);
            Assert.Equal(new[] { "red", "blue" }, cf.list);
            Assert.Equal("colours", cf.Name);
            Assert.Equal(".json", cf.Extension);
        }
        finally
        {
            // Deletes the whole temp folder together with the file.
            Directory.Delete(dir, true);
        }
    }
}
