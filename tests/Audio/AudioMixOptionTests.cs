/*
 * Checks the one-line text form of an AudioMixOption, with loop written as -1.
 */
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

public class AudioMixOptionTests
{
    [Fact]
    public void AMixEntryIsWrittenAsOneSemicolonEndedLineWithLoopAsMinusOne()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // Invariant culture makes 0.5 print with a dot whatever the machine's culture is; the old
        // culture is put back in finally.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var option = new AudioMixOption("a.wav", 2) { offset = 0.5f, loop = true };
            Assert.Equal("url=app-storage:/a.wav|start_time=0|end_time=0|offset=0.5|duration=2|fade_in=0|fade_out=0|volume=1|speed=1|loop=-1;", option.ToString());
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
