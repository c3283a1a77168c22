/*
 * Lets other code read or set the window's text and build a task configuration from it through the
 * config panel.
 */
using Evravel.TTS.Data;
using Evravel.TTS.Data.Task;
using UnityEngine.UI;

public partial class TextToSpeechWindow {

    #region valuable
    /// <summary>
    /// Set by the caller; invoked when the config panel is confirmed.
    /// </summary>
    internal System.Action ApplyCallback;

    internal string GetText() => txtComponent?.text;


    public TTSTaskConfiguration CreateConfig() {
        return ConfigPanel.CreateConfig(txtComponent.text);
    }

    internal void SetContent(string txt) { txtComponent.text = txt; }

    public void OnCreateTTSHistory() => ConfigPanel.OnCreateTTSHistory();
    #endregion
}
