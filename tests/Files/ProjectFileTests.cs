/*
 * Round-trips an MDProject through the handler that FileHandleFactoryDefault picks for a
 * project.json path. Generate reads the file into a VisionFile, CopyThisTo writes it back, and a
 * second Generate reads a new project. The project is reached by reflection on the non-public
 * GetProject method, so renaming that method breaks these tests at run time, not at compile time.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ProjectFileTests
{
    static MDProject ProjectOf(Vision.MovieDirector.VisionFile file) =>
        (MDProject)file.GetType().GetMethod("GetProject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(file, null);

    [Fact]
    public void ASavedProjectLoadsBackThroughItsHandlerAndMissingFieldsKeepTheDefaults()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "project.json");
        try
        {
            // The handler is picked before the file exists, so its choice does not depend on the
            // file's contents.
            var handler = new FileHandleFactoryDefault().GetHandler(new object[] { file });
            File.WriteAllText(file, "{\"Config\":{\"Width\":1280,\"Height\":720}}");
            var saved = handler.Generate(file);
            var project = ProjectOf(saved);
            // an older project.json without the music fields keeps the constructor's values
            Assert.Equal(1280, project.Config.Width);
            Assert.Equal(0.5f, project.bgmVolume, 3);
            Assert.True(project.bgmLoop);

            project.bgmVolume = 0.2f;
            project.bgmLoop = false;
            project.AddBgm(new BackgroundMusicClip { bgmName = "theme" });
            using (var s = File.Create(file)) saved.CopyThisTo(s);

            var back = ProjectOf(handler.Generate(file));
            // Generate builds a new project object each time, so the values checked below must
            // have come through the file.
            Assert.NotSame(project, back);
            Assert.Equal(0.2f, back.bgmVolume, 3);
            Assert.False(back.bgmLoop);
            Assert.Equal("theme", Assert.Single(back.bgmAudios).bgmName);
            Assert.Equal(1280, back.Config.Width);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
