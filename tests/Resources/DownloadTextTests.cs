using System;
using System.IO;
using UnityEngine;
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

    [Fact]
    public void AnImageThatFailsToDownloadIsNeitherCachedNorHandedBack()
    {
        using (var server = new ResourceStandIn("notice.txt=hello"))
        {
            string url = server.Address + "files/thumbs/" + Guid.NewGuid() + ".png";
            // The cache file name comes from the nested Global.Environment type's GetSaveName for
            // the same URL, so the check looks where a successful download would have been saved.
            string file = (string)UiKit.Call(UiKit.Type("Global+Environment"), "GetSaveName", url);
            bool called = false;
            try
            {
                DownloadCenter.DownloadOrReload(url, t => called = true);
                // Frames run for two seconds of wall time with 5 ms pauses, giving the failed
                // request time to finish before the checks.
                for (var until = DateTime.Now.AddSeconds(2); DateTime.Now < until; System.Threading.Thread.Sleep(5)) EngineLoop.RunFrame();

                Assert.False(File.Exists(file));
                Assert.False(called);
            }
            finally
            {
                // File.Delete does nothing for a missing file, so this cleanup holds whether or
                // not the file was written.
                File.Delete(file);
            }
        }
    }
}
