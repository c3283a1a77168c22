/*
 * Shows or hides a panel that wraps a TTSConfigPanel, keeps a toggle in step with the
 * AutoConfigSubtitleWhileTTSGen setting, and relays the config panel's close event to a
 * caller-supplied callback. CheckVoice answers true at once and hides the panel when a role is
 * already configured. Otherwise it stores the callback through ConfigTTS and opens the panel,
 * which refuses to open without a signed-in user.
 */
using TalbevikCor.Unity.Common;
using Evravel.TTS.Data.Task;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TTSMixingPanel : RectMonoBehaviour
{
    [SerializeField] private TTSConfigPanel conf;
    [SerializeField] private Toggle toggle;

    private Action<bool> Callback;

    protected override void Start()
    {
        toggle.isOn = Vision.MovieDirector.Editor.Setting.AutoConfigSubtitleWhileTTSGen;
        toggle.onValueChanged.AddListener(toggleValueChanged);
        conf.onPanelClosed.AddListener(panelConfClose);
    }

    private void panelConfClose(bool arg0)
    {
        // Invokes whichever callback ConfigTTS stored most recently.
        Callback.Invoke(arg0);
    }

    private void toggleValueChanged(bool arg0)
    {
        Vision.MovieDirector.Editor.Setting.AutoConfigSubtitleWhileTTSGen = arg0;
    }

    public void SetActive(bool visible)
    {
        // Opening without a signed-in user prompts for login and forces the panel hidden instead.
        if(visible && EvravelLoginWindow .SigninedUser == null)
        {
            EvravelLoginWindow.NeedsLogin();
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(visible);
    }

    internal void CheckVoice(Action<bool> callback)
    {
        if(conf.GetRoleInf() != null)
        {
            callback.Invoke(true);
            SetActive(false);
            return;
        }
        ConfigTTS(callback);
        SetActive(true);
    }

    internal TTSTaskConfiguration CreateConfig(string text)
    {
       return conf.CreateConfig(text);
    }

    internal void ConfigTTS(Action<bool> callback)
    {
        Callback = callback;
    }
}
