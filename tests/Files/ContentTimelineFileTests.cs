/*
 * Checks that ContentContainerFile.GetFile reads the index from a tl_content_N name and loads its
 * sound clips, and that a name without a number yields no file at all.
 */
using System.IO;
using Xunit;

[Collection("UnityEngine loop")]
public class ContentTimelineFileTests
{
    [Fact]
    public void AContentTimelineFileTakesItsIndexFromTheNameAndReadsItsSoundClips()
    {
        // A temporary work cache is held open for the whole test and disposed in finally.
        var work = new TempWorkCache();
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        try
        {
            var file = Path.Combine(dir, "tl_content_3.json");
            File.WriteAllText(file, "{\"Sounds\":[{\"start\":1.0,\"end\":3.5,\"AudioName\":\"rain\",\"volume\":0.5,\"loop\":false}],\"Particles\":[]}");
            var cf = ContentContainerFile.GetFile(file);
            Assert.Equal(3, cf.ContainerIndex);
            Assert.Equal("tl_content_3", cf.Name);

            var data = UiKit.Call(cf, "GetData");
            var sound = Assert.Single((SoundClip[])UiKit.Get(data, "Sounds"));
            Assert.Equal("rain", sound.AudioName);
            Assert.Equal(3.5f, sound.end);
            Assert.Equal(0.5f, sound.volume);
            Assert.False(sound.loop);
            // The JSON gives no fadein, so 0.2 is the value the clip ends up with by itself.
            Assert.Equal(0.2f, sound.fadein);

            // 名字里没有序号: 不生成文件
            File.WriteAllText(Path.Combine(dir, "tl_content_x.json"), "{}");
            Assert.Null(ContentContainerFile.GetFile(Path.Combine(dir, "tl_content_x.json")));
        }
        finally
        {
            Directory.Delete(dir, true);
            work.Dispose();
        }
    }
}
