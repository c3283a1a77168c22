/*
 * Points the working directory at a fresh temp folder in Edit state and logs a mix of messages. It
 * then checks that the single lwlog_ file written there keeps ordinary lines but drops the
 * frustum, font-registration and glow messages. Directory, state and handler are restored in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class LogFilterTests
{
    [Fact]
    public void TheLogFilesSkipTheFrustumAndFontRegistrationNoise()
    {
        var old = Environment.CurrentDirectory;
        var state = VisionApp.AppState;
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "logfilter_" + Path.GetRandomFileName())).FullName;
        Environment.CurrentDirectory = dir;
        Application.LogCallback hook = null;
        try
        {
            VisionApp.AppState = ApplicationState.Edit;
            var console = new Vision.Reporter.Console();
            // A delegate over the same console and method compares equal to one it may have
            // subscribed, which lets the finally block remove it.
            hook = (Application.LogCallback)Delegate.CreateDelegate(typeof(Application.LogCallback), console, "Application_logMessageReceived");
            Debug.Log("scene saved");
            Debug.Log("Screen position out of view frustum (screen pos 0, 0)");
            Debug.Log("注册字体 Arial");
            Debug.LogWarning("donsent support glow effect");
            var log = File.ReadAllText(Directory.GetFiles(dir, "*lwlog_*", SearchOption.AllDirectories).Single());
            Assert.Contains("scene saved", log);
            Assert.DoesNotContain("frustum", log);
            Assert.DoesNotContain("Arial", log);
            Assert.DoesNotContain("glow", log);
        }
        finally
        {
            Application.logMessageReceived -= hook;
            VisionApp.AppState = state;
            Environment.CurrentDirectory = old;
            Directory.Delete(dir, true);
        }
    }
}
