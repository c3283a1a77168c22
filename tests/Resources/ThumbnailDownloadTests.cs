using System.Collections.Generic;
using System.IO;
using Xunit;

[Collection("UnityEngine loop")]
public class ThumbnailDownloadTests
{
    // a list drawn again before its thumbnails came asks for each a second time: both askers get the picture
    [Fact]
    public void AThumbnailAskedForTwiceWhileOnItsWayReachesBothAskers()
    {
        var got = new List<bool>();
        using (var server = new ResourceStandIn("fsv.model/家具/椅子.bin"))
        {
            string picture = Path.Combine(server.Folder, "fsv.model", "家具", "椅子.png");
            using (var bitmap = new System.Drawing.Bitmap(4, 4)) bitmap.Save(picture);
            // The random GUID query makes the URL new on every run, so no earlier cached result
            // can answer the request.
            string url = server.Address + "files/fsv.model/家具/椅子.png?" + System.Guid.NewGuid();
            Vision.MovieDirector.Editor.Temp.DownloadImageAsync(url, (ok, image) => got.Add(ok && image.width == 4));
            Vision.MovieDirector.Editor.Temp.DownloadImageAsync(url, (ok, image) => got.Add(ok && image.width == 4));
            // Pumps the loop until both callbacks have fired; the list then shows whether each
            // asker got a 4-pixel-wide image.
            UiKit.RunUntil(() => got.Count == 2);
        }
        Assert.Equal(new[] { true, true }, got);
    }
}
