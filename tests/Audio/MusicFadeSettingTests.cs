/*
 * Drives the background-music settings panel through its two fade fields. It checks that typed
 * values reach the shared project and that hiding the panel narrows it. The project's fade values
 * and the static setting field are saved first and put back in the finally block.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class MusicFadeSettingTests
{
    [Fact]
    public void TypedFadeTimesAreClampedToTenSecondsIntoTheProjectAndTheFoldedPanelNarrows()
    {
        var project = Vision.MovieDirector.Editor.Project;
        var (fadeIn, fadeOut) = (project.bgmFadeIn, project.bgmFadeOut);
        var before = UiKit.Get(typeof(backgroundMusicUtility), "setting");
        var panel = UiKit.Add<backgroundMusicSetting>("bgm setting");
        try
        {
            ((RectTransform)panel.transform).sizeDelta = new Vector2(200, 40);
            var inField = UiKit.Add<InputField>("in", panel.gameObject);
            var outField = UiKit.Add<InputField>("out", panel.gameObject);
            UiKit.Set(panel, "fadeInInputField", inField);
            UiKit.Set(panel, "fadeOutInputField", outField);
            EngineLoop.RunFrame();
            Assert.False(panel.gameObject.activeSelf);

            // Setting the text first means the "10" asserted below shows that the handler clamped
            // 25 to 10 and wrote that back into the field.
            inField.text = "25";
            inField.onEndEdit.Invoke("25");
            Assert.Equal(10f, project.bgmFadeIn);
            Assert.Equal("10", inField.text);
            outField.onEndEdit.Invoke("2.5");
            Assert.Equal(2.5f, project.bgmFadeOut);
            // Non-numeric input keeps the stored 2.5, and the field text is left as typed.
            outField.text = "慢";
            outField.onEndEdit.Invoke("慢");
            Assert.Equal(2.5f, project.bgmFadeOut);
            Assert.Equal("慢", outField.text);

            panel.SetActive(false);
            Assert.False(panel.Visible);
            // Runs at most 60 frames of 0.02 s and stops on the first frame the width leaves 200,
            // so the width must reach 120 in that one step.
            for (int i = 0; i < 60 && ((RectTransform)panel.transform).sizeDelta.x == 200; i++) EngineLoop.RunFrame(0.02f);
            Assert.Equal(120f, ((RectTransform)panel.transform).sizeDelta.x, 3);
            Assert.False(panel.gameObject.activeSelf);
        }
        finally
        {
            UiKit.Call(project, "SetFadeIn", fadeIn);
            UiKit.Call(project, "SetFadeOut", fadeOut);
            UiKit.Set(typeof(backgroundMusicUtility), "setting", before);
            Object.DestroyImmediate(panel.gameObject);
        }
    }
}
