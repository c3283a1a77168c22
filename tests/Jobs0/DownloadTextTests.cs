using Xunit;

[Collection("UnityEngine loop")]
public class DownloadTextTests
{
    [Fact]
    public void AnAnnouncementIsFetchedAsText()
    {
        string text = null;
        using (var server = new LocalHttp())
        {
            server.Route("/notice.txt", 200, "新版本：字幕支持描边", "Content-Type: text/plain; charset=utf-8");
            DownloadCenter.DownloadText(server.Address + "notice.txt", t => text = t);
            UiKit.RunUntil(() => text != null);
        }
        Assert.Equal("新版本：字幕支持描边", text);
    }
}
