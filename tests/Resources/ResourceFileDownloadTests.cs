/*
 * DownloadHandlerTelvarelFile saves a response body to a file named from its ETag, under the
 * folder given by VISION_DATA_DIR. A second request whose stored file already has the same size is
 * marked skip and points to that same file. The helper sends a request with the handler attached
 * and runs frames until it is done. trimEtag keeps what lies between the quotes, returns an
 * unquoted value as it is and gives an empty string for null.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[Collection("UnityEngine loop")]
public class ResourceFileDownloadTests
{
    static DownloadHandlerTelvarelFile Download(string url)
    {
        var request = new UnityWebRequest { url = url };
        // The handler receives the request in its constructor and is also attached as its download
        // handler.
        var handler = new DownloadHandlerTelvarelFile(request);
        request.downloadHandler = handler;
        request.SendWebRequest();
        UiKit.RunUntil(() => request.isDone);
        Assert.True(request.isDone);
        return handler;
    }

    [Fact]
    public void AResourceIsStoredUnderItsETagAndAFileOfTheSameSizeIsNotFetchedAgain()
    {
        // The variable is restored in finally so later tests keep their own data folder.
        string before = Environment.GetEnvironmentVariable("VISION_DATA_DIR");
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("VISION_DATA_DIR", dir);
        // The two Chinese characters take three UTF-8 bytes each, so the body is 5006 bytes but
        // 5002 characters long.
        string body = new string('x', 5000) + "模型";
        try
        {
            using (var server = new ResourceStandIn("fsv.model/家具/model.bundle=" + body))
            {
                var first = Download(server.Address + "files/fsv.model/家具/model.bundle");
                Assert.False(first.skip);
                // the stand-in's ETag is the file's MD5
                Assert.Equal(DownloadHandlerTelvarelFile.etagToStoredFile("71bbafe7ae9c1da6c927dbc68489f538"), first.LocalFile);
                Assert.StartsWith(Path.GetFullPath(dir), first.LocalFile);
                Assert.Equal(Encoding.UTF8.GetBytes(body), File.ReadAllBytes(first.LocalFile));

                var again = Download(server.Address + "files/fsv.model/家具/model.bundle");
                Assert.True(again.skip);
                Assert.Equal(first.LocalFile, again.LocalFile);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("VISION_DATA_DIR", before);
            // An IOException during cleanup does not fail the test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    [Fact]
    public void AnETagIsTakenFromBetweenItsQuotes()
    {
        Assert.Equal("40e1a90e", DownloadHandlerTelvarelFile.trimEtag("W/\"40e1a90e\""));
        Assert.Equal("plain", DownloadHandlerTelvarelFile.trimEtag("plain"));
        Assert.Equal(string.Empty, DownloadHandlerTelvarelFile.trimEtag(null));
    }
}
