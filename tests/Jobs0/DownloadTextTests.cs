using Xunit;

[Collection("UnityEngine loop")]
public class DownloadTextTests
{
    [Fact]
    public void AnAnnouncementIsFetchedAsText()
    {
        string text = null;
        using (var server = new ResourceStandIn("notice.txt=新版本：字幕支持描边"))
        {
            DownloadCenter.DownloadText(server.Address + "files/notice.txt", t => text = t);
            UiKit.RunUntil(() => text != null);
        }
        Assert.Equal("新版本：字幕支持描边", text);
    }
}
