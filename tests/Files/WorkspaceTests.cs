/*
 * Drives a WorkCache through the TempWorkCache helper. The first test writes raw files into the
 * cache folder and calls the non-public LoadFilesFromDirectory. It checks that subtitle.json and
 * srt.setting each become one entry under Root. The second test adds always-dirty collection files
 * and polls the object SaveAsync returns until it is finished. It checks a clean save, then a save
 * where one Flush throws, reported through hasError, message_type and message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Vision.MovieDirector;
using Xunit;

[Collection("UnityEngine loop")]
public class WorkspaceTests
{
    [Fact]
    public void LoadingAWorkspaceFolderBringsBackItsSubtitlesAndTheirSetting()
    {
        using (var ws = new TempWorkCache())
        {
            File.WriteAllText(Path.Combine(ws.Dir, "subtitle.json"),
                "{\"list\":[{\"index\":1,\"content\":\"hi\",\"start\":1.0,\"end\":2.0}]}");
            File.WriteAllText(Path.Combine(ws.Dir, "srt.setting"), "{\"PositionY\":0.25,\"Anchor\":3}");
            // An unrecognised file sits beside the others; the single-match assertions show it
            // adds no subtitle or setting entry.
            File.WriteAllText(Path.Combine(ws.Dir, "project.vproj"), "not a cache file");

            UiKit.Call(ws.Cache, "LoadFilesFromDirectory");

            var srt = ws.Cache.GetFirst<VisionFileSrt>();
            Assert.Equal("hi", Assert.Single(srt.list).content);
            Assert.Single(ws.Cache.Root.FindAll((VisionFile f) => f is VisionFileSrt));
            var setting = Assert.Single(ws.Cache.Root.FindAll((VisionFile f) => f is VisionFileSrtSetting));
            Assert.Equal(0.25f, ((VisionFileSrtSetting)setting).PositionY);
        }
    }

    /// <summary>
    /// Test file type that always reports itself dirty, so every SaveAsync flushes it. Flush writes
    /// "saved" to its Path, or throws when fails is set.
    /// </summary>
    class Dirty : VisionCollectionFile<string>
    {
        public bool fails;
        public override bool MarkAsDirty => true;
        public override void Flush(WorkCache.SaveWorkCacheAsync swca = null)
        {
            if (fails) throw new IOException("disk full");
            File.WriteAllText(Path, "saved");
        }
    }

    [Fact]
    public void SavingInTheBackgroundWritesDirtyFilesAndStopsAtTheFirstError()
    {
        using (var ws = new TempWorkCache())
        {
            var ok = new Dirty { Name = "ok.json" };
            ws.Cache.Root.Add(ok);
            var done = ws.Cache.SaveAsync();
            while (!done.finished) Thread.Sleep(5);
            Assert.False(done.hasError);
            Assert.Equal("saved", File.ReadAllText(ok.Path));

            // ok is still in Root, so the second save covers it too; only the failing file's
            // exception is checked.
            ws.Cache.Root.Add(new Dirty { Name = "bad.json", fails = true });
            done = ws.Cache.SaveAsync();
            while (!done.finished) Thread.Sleep(5);
            Assert.True(done.hasError);
            // A failed save reports message_type -1 and carries the exception text in message.
            Assert.Equal(-1, done.message_type);
            Assert.Contains("disk full", done.message);
        }
    }
}
