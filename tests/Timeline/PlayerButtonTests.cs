/*
 * Writes a temporary project.json with a capture length of 10 and generates the project from it.
 * It builds a PlayerButton whose private buttons and icons are added as children, then presses
 * them through onClick. It checks play and pause visibility when stopped, 2 s steps kept within 0
 * to 10, and loop and double-speed toggles that recolour their icons. The finally block restores
 * the loop setting and clears the project field, so the next test starts from the editor's default
 * project.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PlayerButtonTests
{
    [Fact]
    public void TheTransportStepsTwoSecondsWithinTheMovieAndTogglesLoopAndDoubleSpeedWithTheirColours()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "project.json"), "{\"Config\":{\"maxCaptureLength\":10}}");
        new FileHandlerMDProject().Generate(Path.Combine(dir, "project.json"));
        var bar = UiKit.Add<PlayerButton>("transport");
        foreach (var name in new[] { "LoopPlay", "BackStep", "ForwardStep", "PlayButton", "PauseButton", "FastSpeedPreview", "playOnlyExceptCamera" })
            UiKit.Set(bar, name, UiKit.Add<Button>(name, bar.gameObject));
        var loopIcon = UiKit.Add<Image>("loopIcon", bar.gameObject);
        var speedIcon = UiKit.Add<Image>("speedIcon", bar.gameObject);
        UiKit.Set(bar, "LoopPlayGrahic", loopIcon);
        UiKit.Set(bar, "FastSpeedPreviewStyleGraphics", new Graphic[] { speedIcon });
        bar.EnableColor = Color.green;
        bar.DisableColor = Color.grey;
        bool loop = Player.Setting.Loop;
        try
        {
            EngineLoop.RunFrame();
            Assert.False(Player.isPlaying);
            Assert.True(bar.PlayButton.gameObject.activeSelf);
            Assert.False(bar.PauseButton.gameObject.activeSelf);

            Player.Seek(5);
            bar.ForwardStep.onClick.Invoke();
            // Seeking to 5 and stepping forward once gives 7.
            Assert.Equal(7f, Player.Time.time);
            bar.ForwardStep.onClick.Invoke();
            bar.ForwardStep.onClick.Invoke();
            // Two more steps from 7 would reach 11, but time stops at the capture length of 10.
            Assert.Equal(10f, Player.Time.time);
            bar.BackStep.onClick.Invoke();
            // One step back from 10 gives 8.
            Assert.Equal(8f, Player.Time.time);

            bar.LoopPlay.onClick.Invoke();
            Assert.Equal(!loop, Player.Setting.Loop);
            // The loop icon's colour follows the new setting, whatever the setting was before.
            Assert.Equal(Player.Setting.Loop ? Color.green : Color.grey, loopIcon.color);

            bar.FastSpeedPreview.onClick.Invoke();
            Assert.Equal(2f, Player.ElapseSpeed);
            Assert.Equal(Color.green, speedIcon.color);
            bar.FastSpeedPreview.onClick.Invoke();
            Assert.Equal(1f, Player.ElapseSpeed);
            Assert.Equal(Color.grey, speedIcon.color);
        }
        finally
        {
            // Loop is a shared setting, so it is flipped back through the button only if the test
            // changed it.
            if (Player.Setting.Loop != loop) bar.LoopPlay.onClick.Invoke();
            Object.Destroy(bar.gameObject);
            // Object.Destroy takes effect at the end of the frame, so a frame is run before the
            // project state is reset.
            EngineLoop.RunFrame();
            // the next test starts with the editor's default project again
            UiKit.Set(typeof(Vision.MovieDirector.Editor), "__projFile", null);
            Directory.Delete(dir, true);
        }
    }
}
