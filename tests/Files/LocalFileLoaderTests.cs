/*
 * Checks LocalFileLoader through IDataLoader: both the blocking read and the callback read return
 * the whole file, and once the file is deleted both give null.
 */
using System.IO;
using System.Threading;
using Xunit;

public class LocalFileLoaderTests
{
    [Fact]
    public void AFileLoadsWholeEitherWayAndAMissingOneGivesNull()
    {
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        try
        {
            IDataLoader loader = new LocalFileLoader(file);
            Assert.Equal(new byte[] { 1, 2, 3 }, loader.LoadData());
            byte[] got = null;
            var done = new ManualResetEventSlim();
            // The callback may come on another thread, so the test waits up to 5 s on an event for
            // it.
            loader.LoadDataAsync(b => { got = b; done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.Equal(new byte[] { 1, 2, 3 }, got);
        }
        finally
        {
            File.Delete(file);
        }
        var missing = new LocalFileLoader(file);
        Assert.Null(missing.LoadData());
        bool called = false;
        // For a missing file the callback has already run with null by the time LoadDataAsync
        // returns.
        missing.LoadDataAsync(b => called = b == null);
        Assert.True(called);
    }
}
