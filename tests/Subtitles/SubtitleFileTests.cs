/*
 * Tests the subtitle file on its own inside a temporary work cache. SetString adds or edits lines,
 * Flush writes them, and a new VisionFileSrt read from the same path gets them back sorted,
 * renumbered from 1 and without the empty one. A plain .srt text is parsed into seconds, with
 * multi-line text kept.
 */
using System.IO;
using System.Linq;
using Vision.MovieDirector;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleFileTests
{
    [Fact]
    public void SavingSortsCaptionsDropsEmptyOnesRenumbersAndReadsBack()
    {
        using (var ws = new TempWorkCache())
        {
            var srt = new VisionFileSrt();
            UiKit.Call(srt, "SetString", 5f, 7f, "second");
            UiKit.Call(srt, "SetString", 1f, 3f, "first");
            UiKit.Call(srt, "SetString", 8f, 9f, "");
            // a time inside a caption only replaces its text
            UiKit.Call(srt, "SetString", 2f, 10f, "first!");
            Assert.Equal("first!", UiKit.Call(srt, "GetString", 1.5f));
            // 3 s is the first line's end and is not inside it, so a line's end is exclusive.
            Assert.Null(UiKit.Call(srt, "GetString", 3f));

            srt.Flush();

            var back = new VisionFileSrt(srt.Path);
            Assert.Equal(new[] { "first!", "second" }, back.list.Select(s => s.content));
            Assert.Equal(new[] { 1, 2 }, back.list.Select(s => s.index));
            // The end is still 3 although the edit at 2 passed 10, so only the text changed.
            Assert.Equal(3f, back.list[0].end);
            // every subtitle file shares the project's one setting
            Assert.Single(ws.Cache.Root.FindAll((VisionFile f) => f is VisionFileSrtSetting));
        }
    }

    [Fact]
    public void AnSrtFileBecomesCaptionsInSeconds()
    {
        using (var ws = new TempWorkCache())
        {
            var file = Path.Combine(ws.Dir, "a.srt");
            // Times are hours:minutes:seconds,milliseconds: 00:00:01,500 is 1.5 s and 00:01:00,000
            // is 60 s.
            File.WriteAllText(file, "1\n00:00:01,500 --> 00:00:02,250\nhello\nworld\n\n2\n00:01:00,000 --> 00:01:01,000\nbye\n");
            var srt = new VisionFileSrt();
            srt.ReadFromSrt(file);
            Assert.Equal(2, srt.list.Count);
            Assert.Equal(1.5f, srt.list[0].start);
            Assert.Equal(2.25f, srt.list[0].end);
            Assert.Equal("hello\nworld", srt.list[0].content);
            Assert.Equal(60f, srt.list[1].start);
        }
    }
}
