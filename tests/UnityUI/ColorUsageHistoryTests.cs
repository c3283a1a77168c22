/*
 * Tests ColorCollection's colour history, kept in Managed/ColorUsage.dat under the current
 * directory. Each test points that directory at a fresh temporary folder and restores it
 * afterwards. Dispose writes the list, a new collection reads back the newest 26, and a file that
 * cannot be read is deleted so the list starts empty.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ColorUsageHistoryTests
{
    [Fact]
    public void TheColourHistoryIsSavedOnDisposeAndReadBackKeepingTheNewest26()
    {
        string before = Environment.CurrentDirectory;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Managed"));
        Environment.CurrentDirectory = dir;
        try
        {
            var first = new ColorCollection();
            for (int i = 0; i < 30; i++)
            {
                Assert.True(first.AddColor(new Color(i / 100f, 0, 0, 1)));
            }
            // AddColors returns false because 0.29 is already stored, yet 0.5 is new, which brings
            // the count to 31.
            Assert.False(first.AddColors(new Color(0.5f, 0, 0, 1), new Color(0.29f, 0, 0, 1)));
            Assert.Equal(31, first.Count);
            first.Dispose();

            var read = new ColorCollection();
            Assert.Equal(26, read.Count);
            // 31 minus 26 drops the first five colours, so 0.05 comes first and 0.5 last, and
            // reading past the end gives the default colour.
            Assert.Equal(new Color(0.05f, 0, 0, 1), read.GetColor(0));
            Assert.Equal(new Color(0.5f, 0, 0, 1), read.GetColor(25));
            Assert.Equal(default(Color), read.GetColor(26));
        }
        finally
        {
            Environment.CurrentDirectory = before;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AnUnreadableHistoryFileIsDroppedAndTheListStartsEmpty()
    {
        string before = Environment.CurrentDirectory;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Managed"));
        File.WriteAllBytes(Path.Combine(dir, "Managed", "ColorUsage.dat"), new byte[] { 5, 0, 0, 0, 1, 2 });
        Environment.CurrentDirectory = dir;
        try
        {
            Assert.Equal(0, new ColorCollection().Count);
            Assert.False(File.Exists(Path.Combine(dir, "Managed", "ColorUsage.dat")));
        }
        finally
        {
            Environment.CurrentDirectory = before;
            Directory.Delete(dir, true);
        }
    }
}
