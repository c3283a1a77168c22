/*
 * Wires three toolbar buttons: the subtitle editor, background music and text-to-speech. TTS runs
 * as a chain of callbacks: the window opens with preset text, its confirm shows a progress panel
 * and starts a mix for the signed-in user, the mix response becomes a prepared result, and when
 * that result is ready the panel hides and an audio clip is placed at the player's current time.
 */
using TalbevikCor.Unity;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using UnityEngine;
using UnityEngine.UI;

public class FunctionButtons : MonoBehaviour
{
    [SerializeField] Button tts, srt, addBgm;
    private TTSMixerResult ttsResult;

    void Start()
    {
        tts.onClick.AddListener(openTTSWindow);
        srt.onClick.AddListener(OpenSrtEditWindow);
        addBgm.onClick.AddListener(backgroundMusicUtility.AddBgm);
    }

    private void OpenSrtEditWindow()
    {
        SubtitleEditorWindow.I.Active();
    }

    void openTTSWindow()
    {
        // The string is the text pre-filled in the window.
        VisionGlobalCanvas.DisplayTTSWindow(onWindowComfirmCallback, "髣髴兮若轻云之蔽月，飘飖兮若流风之回雪。");
    }

    void onWindowComfirmCallback()
    {
        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(true);
        VisionGlobalCanvas.TTSMixingTaskPanel.Log("语音合成中, 请稍后...");

        var ttsConfig = VisionGlobalCanvas.TTSWindow.CreateConfig();
        // Needs a signed-in user; its ID is sent as a string.
        TTSHelper.BeginTTSMix(EvravelLoginWindow.SigninedUser.ID.ToString(), ttsConfig, mixCallback);
    }

    void mixCallback(ResponseTTSTask obj)
    {
        var result = TTSHelper.CreateResult(obj);
        // Content is read from the window when the response arrives, not when the mix started.
        result.Content = VisionGlobalCanvas.TTSWindow.GetText();
        TTSHelper.Prepare(result);


        this.ttsResult = result;
        TTSHelper.GetReadyCallback(result, () =>
        {
            VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);

            // Uses Player time at the moment the audio becomes ready, so moving the playhead while
            // waiting changes where the clip lands.
            Timeline_SubtitleAudio.CreateAudio(result, Player.Time.time);
        });
    }

    
}
