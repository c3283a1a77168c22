/*
 * Feeds the same three entries to the two internal file loggers, created by reflection: a log, a
 * warning and an exception. It then reads back what each wrote under a temp working directory. The
 * lwlog_ file keeps every entry without stack text, while the err_ file keeps only the exception,
 * with its message and stack on consecutive lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Vision.Reporter;
using Xunit;

[Collection("UnityEngine loop")]
public class RuntimeLogTests
{
    [Fact]
    public void TheShortLogKeepsEveryMessageAndTheFullLogOnlyErrorsWithTheirStack()
    {
        var old = Environment.CurrentDirectory;
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "runtimelog_" + Path.GetRandomFileName())).FullName;
        Environment.CurrentDirectory = dir;
        try
        {
            var asm = typeof(VisionReporterUtility).Assembly;
            // The true argument lets Activator reach a non-public constructor.
            var sample = Activator.CreateInstance(asm.GetType("Vision.Reporter.FileLogerSample"), true);
            var full = Activator.CreateInstance(asm.GetType("Vision.Reporter.FileLogerFull"), true);
            foreach (var log in new[] { sample, full })
            {
                UiKit.Call(log, "AppendLog", LogType.Log, "hello", "at Start()");
                UiKit.Call(log, "AppendLog", LogType.Warning, "careful", "at Update()");
                UiKit.Call(log, "AppendLog", LogType.Exception, "boom", "at Save()");
            }

            // Single fails the test unless exactly one file path contains the prefix.
            string Read(string prefix) =>
                File.ReadAllText(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Single(f => f.Contains(prefix)));
            var shortLog = Read("lwlog_");
            Assert.Contains("hello", shortLog);
            Assert.Contains("careful", shortLog);
            Assert.Contains("Exception", shortLog);
            Assert.DoesNotContain("at Save()", shortLog);
            var fullLog = Read("err_");
            Assert.DoesNotContain("hello", fullLog);
            Assert.DoesNotContain("careful", fullLog);
            Assert.Contains("boom\nat Save()", fullLog);
        }
        finally
        {
            Environment.CurrentDirectory = old;
            Directory.Delete(dir, true);
        }
    }
}
