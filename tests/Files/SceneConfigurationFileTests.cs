/*
 * Reads a level-art JSON file through SceneConfiguration's path constructor. The scene fields come
 * from the JSON, while Name and Extension stay fixed whatever the JSON holds. SceneFile is the one
 * entry ListDependence reports.
 */
using System.IO;
using Xunit;

public class SceneConfigurationFileTests
{
    [Fact]
    public void ALevelArtFileReadsItsSceneAndNamesTheBundleAsItsDependence()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
        File.WriteAllText(file, "{\"SceneName\":\"Street\",\"SceneFile\":\"street.ab\",\"SceneType\":\"assetsbundle\",\"RawData\":\"AAEC\",\"Name\":\"other\"}");
        try
        {
            var conf = new SceneConfiguration(file);
            Assert.Equal("Street", conf.SceneName);
            Assert.Equal("AAEC", conf.RawData);
            // The dependence is taken from SceneFile, not from SceneName.
            Assert.Equal(new[] { "street.ab" }, conf.ListDependence());
            // 读入后名字仍是 levelart.json, 不随 JSON 变
            Assert.Equal("levelart", conf.Name);
            Assert.Equal(".json", conf.Extension);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
