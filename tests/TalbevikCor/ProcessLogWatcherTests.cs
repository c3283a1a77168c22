/*
 * Starts a shell that prints one line to stdout and two to stderr, then attaches the watcher. It
 * sets the handlers only after the process has exited. The watcher is expected to replay the
 * buffered lines to each handler in order, with a per-stream index starting at 0.
 */
using System.Collections.Generic;
using System.Diagnostics;
using TalbevikCor.Win32;
using Xunit;

public class ProcessLogWatcherTests
{
    [Fact]
    public void LinesThatArriveBeforeTheHandlerIsSetAreHandedOverInOrder()
    {
        // 1>&2 sends that echo to stderr.
        var psi = new ProcessStartInfo("/bin/sh", "-c \"echo out; echo one 1>&2; echo two 1>&2\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true,
        };
        var p = Process.Start(psi);
        var watch = UnityWindowsHelper.WatchProgreeDebug(p);
        p.WaitForExit();
        // The pause gives the asynchronous readers time to take in all the output before the
        // handlers exist.
        System.Threading.Thread.Sleep(200);

        var err = new List<string>();
        var log = new List<string>();
        watch.onReadErr = (m, i) => err.Add(i + ":" + m);
        watch.onReadLog = (m, i) => log.Add(i + ":" + m);

        Assert.Equal(new[] { "0:one", "1:two" }, err);
        Assert.Equal(new[] { "0:out" }, log);
    }
}
