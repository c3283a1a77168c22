using System;
using System.IO;
using System.Threading;
using Xunit;

public class NetworkResourceGetterTests
{
    /// <summary>
    /// Blocks on an event that the callback sets; if the callback never comes, the assert fails
    /// after ten seconds instead of hanging.
    /// </summary>
    static byte[] Load(IDataLoader loader)
    {
        byte[] result = null;
        var done = new ManualResetEventSlim();
        loader.LoadDataAsync(data => { result = data; done.Set(); });
        Assert.True(done.Wait(10000));
        return result;
    }

    [Fact]
    public void TheAddressDataArrivesAsync()
    {
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        try
        {
            Assert.Equal(new byte[] { 1, 2, 3 }, Load(new NetworkResourceGetter(new Uri(file).AbsoluteUri)));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AFailedDownloadGivesNull()
    {
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Assert.Null(Load(new NetworkResourceGetter(new Uri(missing).AbsoluteUri)));
    }
}
