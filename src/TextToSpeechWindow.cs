/*
 * Text-to-speech window holding the input text and the config panel; closing the panel closes this
 * window and, on confirm only, runs ApplyCallback.
 */
using TalbevikCor.Unity;
using Evravel;
using Evravel.TTS.Data.Role;
using UnityEngine;
using UnityEngine.UI;

public partial class TextToSpeechWindow : IVisionWindow {
    /* labes */
    [SerializeField]
    InputField txtComponent;
    [SerializeField]
    public TTSConfigPanel ConfigPanel;
    public TTSMixerWindow mixer;


    #region unity utils
    protected override void Start() {
        base.Start();
        SetTitle("语音合成");
        ConfigPanel.onPanelClosed.AddListener(ifConmitChanges);
    }
    #endregion

    #region model changed
    /// <summary>
    /// ApplyCallback must be assigned before a confirm, or invoking it throws.
    /// </summary>
    private void ifConmitChanges(bool arg0) {
        Deactive();
        //commit
        if (arg0) ApplyCallback();
    }
    #endregion

    public void Warning(string message) {
    }

}
