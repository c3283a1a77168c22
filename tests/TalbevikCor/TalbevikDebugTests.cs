/*
 * Hooks Application.logMessageReceived to capture what TalbevikDebug.LogEditor sends at each level
 * and what NotImplementedException logs. The expected mapping is Normal_2 to Log, Warming_3 to
 * Warning, Error_2 to Error and Exception to Exception. The colour overload still passes the plain
 * text. The handler is removed in finally so later tests don't record into this list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TalbevikDebugTests
{
    [Fact]
    public void EditorLogsGoOutAtTheLevelOfTheirTypeAndANotImplementedCallNamesItsCallers()
    {
        var seen = new List<(LogType type, string text)>();
        Application.LogCallback record = (text, stack, type) => seen.Add((type, text));
        Application.logMessageReceived += record;
        try
        {
            TalbevikDebug.LogEditor("plain", TalbevikDebugLogType.Normal_2);
            TalbevikDebug.LogEditor("careful", TalbevikDebugLogType.Warming_3);
            TalbevikDebug.LogEditor("broken", Color.red, TalbevikDebugLogType.Error_2);
            TalbevikDebug.LogEditor("thrown", TalbevikDebugLogType.Exception);
            // This is a separate method so that its name appears in the logged stack.
            CallerOfMissingWork();
        }
        finally
        {
            Application.logMessageReceived -= record;
        }

        Assert.Equal((LogType.Log, "plain"), seen[0]);
        Assert.Equal((LogType.Warning, "careful"), seen[1]);
        Assert.Equal((LogType.Error, "broken"), seen[2]);
        Assert.Equal(LogType.Exception, seen[3].type);
        Assert.Contains("thrown", seen[3].text);
        Assert.Equal(LogType.Error, seen[4].type);
        Assert.Contains("NotImplementedException", seen[4].text);
        // The logged error names the method that reached the missing work, not just the helper.
        Assert.Contains("TalbevikDebugTests.CallerOfMissingWork()", seen[4].text);
    }

    private static void CallerOfMissingWork()
    {
        TalbevikDebug.NotImplementedException();
    }
}
