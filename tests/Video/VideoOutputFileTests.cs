/*
 * Checks VideoOutputManager: CreateUtil returns null with an error when no capture component
 * exists. The private CheckAndConfirmOutputFile keeps a free path but moves a taken one to the
 * next free numbered name.
 */
using System.IO;
using Xunit;

[Collection("UnityEngine loop")]
public class VideoOutputFileTests
{
    [Fact]
    public void OutputNeedsACaptureComponentAndNeverOverwritesAnEarlierVideo()
    {
        Assert.Null(VideoOutputManager.CreateUtil(out string error));
        Assert.Equal("无法找到渲染组件,并且无法创建新的渲染实例", error);

        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "videooutput_" + Path.GetRandomFileName())).FullName;
        try
        {
            var args = new object[] { Path.Combine(dir, "take.mp4") };
            var confirm = typeof(VideoOutputManager).GetMethod("CheckAndConfirmOutputFile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The method takes the path by reference, so reflection writes the result back into
            // args[0].
            confirm.Invoke(new VideoOutputManager(), args);
            Assert.Equal(Path.Combine(dir, "take.mp4"), args[0]);

            File.WriteAllText(Path.Combine(dir, "take.mp4"), "");
            File.WriteAllText(Path.Combine(dir, "take (0).mp4"), "");
            confirm.Invoke(new VideoOutputManager(), args);
            // take.mp4 and take (0).mp4 both exist, so the first free name is take (1).mp4.
            Assert.Equal(Path.Combine(dir, "take (1).mp4"), args[0]);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
