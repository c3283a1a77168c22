/*
 * Checks VideoOutputWindowFormatProvider.GetVideoFormat over two format toggles: the first toggle
 * that is on decides the format, and with none on the result is Unknow.
 */
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class VideoOutputFormatTests
{
    [Fact]
    public void TheFirstFormatWhoseToggleIsOnIsChosenAndNoneOnGivesUnknow()
    {
        var provider = UiKit.Add<VideoOutputWindowFormatProvider>("formats");
        var mp4 = UiKit.Add<Toggle>("mp4", provider.gameObject);
        var mov = UiKit.Add<Toggle>("mov", provider.gameObject);
        UiKit.Set(provider, "formats", new[]
        {
            new VideoOutputWindowFormatProvider.formatToggle(VideoFormat.Mp4) { toggle = mp4 },
            new VideoOutputWindowFormatProvider.formatToggle(VideoFormat.Mov) { toggle = mov },
        });

        mp4.isOn = false;
        mov.isOn = true;
        Assert.Equal(VideoFormat.Mov, provider.GetVideoFormat());
        mov.isOn = false;
        Assert.Equal(VideoFormat.Unknow, provider.GetVideoFormat());
        UnityEngine.Object.Destroy(provider.gameObject);
    }
}
