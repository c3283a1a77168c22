using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class MendedJobsTests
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
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TheViewDistanceIsOneAndAHalfTimesTheWidestSideOfAllRenderers()
    {
        var root = new GameObject("root");
        var a = new GameObject("a");
        a.transform.SetParent(root.transform);
        a.AddComponent<MeshRenderer>();
        var b = new GameObject("b");
        b.transform.SetParent(root.transform);
        b.transform.position = new Vector3(4, 0, 0);
        b.AddComponent<MeshRenderer>();
        Assert.Equal(6f, ObjectDeployHelper.GetPreferDistanceOfView(root), 3);
        Object.Destroy(root);
    }
}
