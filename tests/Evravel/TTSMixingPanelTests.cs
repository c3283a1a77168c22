/*
 * Wires a mixing panel to a config panel and a toggle, then checks that the toggle follows the
 * editor's auto-subtitle setting both ways, that with a voice chosen CheckVoice answers true at
 * once, and that otherwise the config panel's close event gives the answer. The setting is shared
 * by the program, so it is saved first and put back in finally.
 */
using System.Collections.Generic;
using Evravel.TTS.Data.Role;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSMixingPanelTests
{
    [Fact]
    public void WithAVoiceChosenTheMixPanelAnswersAtOnceElseTheConfigPanelAnswers()
    {
        var setting = Vision.MovieDirector.Editor.Setting;
        var kept = setting.AutoConfigSubtitleWhileTTSGen;
        var panel = UiKit.Add<TTSMixingPanel>("tts mix");
        var conf = new GameObject("tts config", typeof(RectTransform));
        conf.SetActive(false);
        var config = conf.AddComponent<TTSConfigPanel>();
        UiKit.Set(panel, "conf", config);
        var toggle = UiKit.Add<Toggle>("auto subtitle", panel.gameObject);
        UiKit.Set(panel, "toggle", toggle);
        var answers = new List<bool>();
        try
        {
            setting.AutoConfigSubtitleWhileTTSGen = true;
            // One frame lets the panel copy the setting onto the toggle.
            FrameKit.Frames(1);
            Assert.True(toggle.isOn);
            toggle.isOn = false;
            Assert.False(setting.AutoConfigSubtitleWhileTTSGen);

            // With a speaker already set, CheckVoice answers true straight away and the panel
            // stays hidden.
            UiKit.Set(config, "activedSpecker", new TTSSpecker { name = "云希" });
            UiKit.Call(panel, "CheckVoice", (System.Action<bool>)answers.Add);
            Assert.False(panel.gameObject.activeSelf);
            UiKit.Call(panel, "ConfigTTS", (System.Action<bool>)answers.Add);
            // Closing the config panel with false hands ConfigTTS's callback its answer.
            config.onPanelClosed.Invoke(false);
            Assert.Equal(new[] { true, false }, answers);
        }
        finally
        {
            setting.AutoConfigSubtitleWhileTTSGen = kept;
            FrameKit.Destroy(panel, conf);
        }
    }
}
