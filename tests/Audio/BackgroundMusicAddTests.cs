/*
 * Adds a WAV file as project background music and follows the corner button of
 * backgroundMusicUtility. The utility's four static panel fields and the project's bgmAudios are
 * saved first and put back in finally, together with any copied music files, so later tests see
 * them unchanged. The panel components sit on an inactive object, so their own start-up code does
 * not run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class BackgroundMusicAddTests
{
    [Fact]
    public void AnAddedWavBecomesAProjectBgmAndTheCornerButtonFollowsTheMusic()
    {
        var u = typeof(backgroundMusicUtility);
        var names = new[] { "setting", "floatBar", "listPanel", "floatButton" };
        var kept = names.Select(n => UiKit.Get(u, n)).ToArray();
        var project = Vision.MovieDirector.Editor.Project;
        var music = project.bgmAudios.ToList();
        var panels = new GameObject("bgm panels");
        panels.SetActive(false);
        UiKit.Set(u, "setting", panels.AddComponent<backgroundMusicSetting>());
        UiKit.Set(u, "floatBar", panels.AddComponent<backgroundMusicFloatingBar>());
        UiKit.Set(u, "listPanel", panels.AddComponent<backgroundMusicList>());
        var corner = UiKit.Add<backgroundMusicQuickButton>("bgm button");
        corner.gameObject.AddComponent<Image>();
        UiKit.Set(corner, "button", corner.gameObject.AddComponent<Button>());
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
        File.WriteAllBytes(file, AudioFileImportTests.Wav(8000, 4000));
        try
        {
            project.bgmAudios.Clear();
            FrameKit.Frames(1);
            // After a frame the corner button has registered itself as floatButton, and with no
            // music it is hidden at its fixed corner position.
            Assert.Same(corner, UiKit.Get(u, "floatButton"));
            Assert.False(corner.gameObject.activeSelf);
            Assert.Equal(new Vector2(-306, -156), corner.Rect.anchoredPosition);

            backgroundMusicUtility.AddBgm(file);
            FrameKit.Frames(0, () => corner.gameObject.activeSelf);
            var bgm = Assert.Single(project.bgmAudios);
            // The new entry is named after the file, typed WAV, at volume 0.5 and looping, with a
            // 0.5 s length and an md5 set.
            Assert.Equal((Path.GetFileName(file), AudioType.WAV, 0.5f, true), (bgm.bgmName, bgm.type, bgm.volume, bgm.loop));
            Assert.Equal(0.5f, bgm.length, 2);
            Assert.False(string.IsNullOrEmpty(bgm.md5));
            FrameKit.Frames(60);
            // Sixty frames later the button has grown to full size.
            Assert.Equal(Vector3.one, corner.transform.localScale);

            // 删掉最后一首: 角上的按钮缩到六成后隐藏
            File.Delete(ProjectSaver.md52LocalFile(bgm.md5));
            UiKit.Call(u, "Delete", bgm);
            FrameKit.Frames(60);
            Assert.False(corner.gameObject.activeSelf);
            Assert.Equal(Vector3.one * 0.6f, corner.transform.localScale);
        }
        finally
        {
            foreach (var b in project.bgmAudios) File.Delete(ProjectSaver.md52LocalFile(b.md5));
            project.bgmAudios.Clear();
            project.bgmAudios.AddRange(music);
            backgroundMusicUtility.Clear();
            for (int i = 0; i < names.Length; i++) UiKit.Set(u, names[i], kept[i]);
            FrameKit.Destroy(panels, corner);
            File.Delete(file);
        }
    }
}
