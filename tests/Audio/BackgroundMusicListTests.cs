/*
 * Builds a backgroundMusicList with a row prefab and a loop toggle, fills the project with two
 * pieces of music and checks the rows, the loop setting and the fold-away animation. The panel
 * stays inactive until the project data is in place, so its rows are built from that data when it
 * is activated. The project's music, loop flag and the utility's listPanel are saved and restored
 * in finally.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class BackgroundMusicListTests
{
    /// <summary>
    /// Makes a row prefab inside the panel with the two text fields and five buttons under one
    /// "buttons" child, each set by field name.
    /// </summary>
    static backgroundMusicListLi Row(GameObject panel)
    {
        var row = UiKit.Add<backgroundMusicListLi>("row", panel);
        FrameKit.Put<Text>(row, "durationInfoTex");
        FrameKit.Put<Text>(row, "clipNameField");
        var buttons = UiKit.Add<RectTransform>("buttons", row.gameObject).gameObject;
        foreach (var b in new[] { "export", "play", "pause", "setting", "delete" })
            UiKit.Set(row, b, UiKit.Add<Button>(b, buttons));
        return row;
    }

    [Fact]
    public void TheListShowsARowPerProjectMusicCarriesTheLoopSettingAndFoldsAwayAndBack()
    {
        var project = Vision.MovieDirector.Editor.Project;
        var keptMusic = project.bgmAudios.ToList();
        var keptLoop = project.bgmLoop;
        var keptPanel = UiKit.Get(typeof(backgroundMusicUtility), "listPanel");
        var panel = new GameObject("bgm list", typeof(RectTransform));
        panel.SetActive(false);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(300, 200);
        var list = panel.AddComponent<backgroundMusicList>();
        var loop = FrameKit.Put<Toggle>(list, "loopBgm");
        UiKit.Set(list, "prefab", Row(panel));
        try
        {
            project.bgmAudios.Clear();
            project.bgmAudios.Add(new BackgroundMusicClip { bgmName = "片头音乐", length = 65 });
            project.bgmAudios.Add(new BackgroundMusicClip { bgmName = "一首名字非常非常长的背景音乐一首名字", length = 5 });
            project.bgmLoop = true;
            panel.SetActive(true);
            var rows = panel.GetComponentsInChildren<backgroundMusicListLi>().Where(r => r.isActiveAndEnabled).ToArray();
            Assert.Equal(2, rows.Length);
            var names = rows.Select(r => ((Text)UiKit.Get(r, "clipNameField")).text).ToArray();
            Assert.Equal("片头音乐", names[0]);
            // The long name is expected in the form VisionHelper.Ellipsis gives for a limit of 16.
            Assert.Equal(VisionHelper.Ellipsis("一首名字非常非常长的背景音乐一首名字", 16), names[1]);
            Assert.True(loop.isOn);
            FrameKit.Frames();
            // After a frame the toggle writes straight back to project.bgmLoop, with no further
            // frame needed.
            loop.isOn = false;
            Assert.False(project.bgmLoop);

            // its Start folds it away: a frame later it shrinks to 60 % high, then it is gone
            FrameKit.Frames(60);
            Assert.False(list.Visible);
            Assert.False(panel.activeSelf);
            // 60 % of the 200-unit height is 120.
            Assert.Equal(0.6f * 200, list.Rect.sizeDelta.y, 1);

            list.SetActive(true);
            FrameKit.Frames(60);
            Assert.True(list.Visible);
            Assert.True(panel.activeSelf);
            Assert.Equal(200f, list.Rect.sizeDelta.y, 1);
            // Showing it again brings back the full 200 and still gives two rows, so reopening
            // does not add rows twice.
            Assert.Equal(2, panel.GetComponentsInChildren<backgroundMusicListLi>().Length);
        }
        finally
        {
            project.bgmAudios.Clear();
            project.bgmAudios.AddRange(keptMusic);
            project.bgmLoop = keptLoop;
            UiKit.Set(typeof(backgroundMusicUtility), "listPanel", keptPanel);
            Object.DestroyImmediate(panel);
        }
    }
}
