/*
 * Drives a text-to-speech panel with two request paths. The preview path sends the first few
 * characters of the input for synthesis and plays the result. The download path synthesizes the
 * full input and lets the user save it as a WAV file. Both build a TTSTaskConfiguration from the
 * speaker and service active in window.ConfigPanel plus the two sliders, then hand it to
 * TTSHelper.BeginTTSMix with the signed-in user's ID. While a request runs, disableButtons sets
 * blockEvents and disables the three buttons; the completion paths and the early exits call
 * enableButtons and hide the shared mixing task panel.
 */
using TalbevikCor.Unity.Common;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Role;
using Evravel.TTS.Data.Task;
using UnityEngine;
using UnityEngine.UI;

public class TTSMixerWindow : MonoBehaviour
{
    [SerializeField] TextToSpeechWindow window;
    [SerializeField] private InputField txtField;
    [SerializeField] private Slider volume;
    [SerializeField] private Slider spech;
    [SerializeField] private Text inputDetail;
    [SerializeField] private Button downloadAudio;
    [SerializeField] private Button previewAudio;

    [SerializeField] private Button TTSHistory;
    [SerializeField] private TTSHistoryPanel historyPanel;
    Text pre_text;

    /// <summary>
    /// Previews send at most this many characters, so a 40-character input is cut to its first 15
    /// before synthesis.
    /// </summary>
    static int previewSpeechLength = 15;

    /// <summary>
    /// Shared by both request paths. The download path relies on FinishConfig filling it just
    /// before CreateTTSTaskEvravel reads it.
    /// </summary>
    private TTSTaskConfiguration conf;
    private ResponseTTSTaskResult lastPost;
    private float checkTimer;
    private string token;
    /// <summary>
    /// Set while a synthesis request is in flight, so both click handlers return at once even if a
    /// button event still arrives.
    /// </summary>
    private bool blockEvents;
    private TTSMixerResult lastTTSRes;

    void Start()
    {
        downloadAudio.onClick.AddListener(downloadAudioClicked);
        previewAudio.onClick.AddListener(previewAudioBtnClick);
        TTSHistory.onClick.AddListener(openHistoryPanel);
        txtField.onValueChanged.AddListener(txtInputChanged);

        historyPanel.Close();
        historyPanel.Init();

        // Caches the preview button's label, searching inactive children too, so the preview path
        // can switch it between a waiting text and its normal caption.
        pre_text = previewAudio.GetComponentInChildren<Text>(true);
        // Runs the counter once so the detail text is correct before any typing.
        txtInputChanged(txtField.text);
    }

    private void Update()
    {
        if (lastPost != null && CanCheckLastTaskStatus())
        {
            CheckAndUpdateNewTaskState();
        }
    }

    private void OnDisable()
    {
        historyPanel.Close();
    }

    private void txtInputChanged(string arg0)
    {
        // The limit is only shown here. For example, 120 typed characters display 120/800 with 680
        // remaining, and longer text yields a negative remainder.
        int length = 800;
        int l = arg0.Length;
        inputDetail.text = string.Format("已输入 {0}/{1} 还可以输入{2}", l, length, length - l);
    }

    private void CheckAndUpdateNewTaskState()
    {
        var reqTask = EvravelTTSUtil.QueryTaskState(lastPost.data.taskId, EvravelUtil.ComputeTimeTick_ms_Unix().ToString(), token);
        if (reqTask.data.status == "Completed")
        {
            onCheckTaskFinished(reqTask.data);
        }
        // Schedules the next status query one second after this one; CanCheckLastTaskStatus
        // compares this value against Time.time.
        checkTimer = Time.time + 1;
    }

    private void onCheckTaskFinished(TTSTask data)
    {
        var url = data.audioUrl;
        Debug.Log("Download Here:" + url);
        ClearCreatedTask();
    }

    private void ClearCreatedTask()
    {
        lastPost = null;
    }

    private bool CanCheckLastTaskStatus()
    {
        if (lastPost == null) { return false; }
        return checkTimer <= Time.time;
    }

    private void openHistoryPanel()
    {
        historyPanel.Open();
    }


    private void previewAudioBtnClick()
    {
        if (blockEvents) { return; }


        // Login is checked before any UI changes, so a click without a signed-in user leaves the
        // buttons, label and panel untouched.
        if (EvravelLoginWindow.SigninedUser == null)
        { EvravelLoginWindow.NeedsLogin(); return; }

        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(true);

        VisionGlobalCanvas.TTSMixingTaskPanel.Log("内容试听中, 请稍后");
        disableButtons();
        pre_text.text = "请稍后..";
        string txt = txtField.text;
        // Empty input undoes every change made above (buttons, label, panel) before returning, so
        // the window stays usable.
        if (string.IsNullOrEmpty(txt))
        {
            window.Warning("输入内容为空");
            enableButtons();
            pre_text.text = "试听";
            VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);
            return;
        }
        if (txt.Length > previewSpeechLength)
        { txt = txt.Substring(0, previewSpeechLength); }

        TTSSpecker Specker = window.ConfigPanel.GetActivedSpecker();
          
        // Volume reaches the configuration floored at 1 by GetVolume, and the speech rate is
        // truncated to an int.
        conf = EvravelTTSUtil.CreateTaskConfigutation(Specker.id, txt, window.ConfigPanel.GetActiveService(),
            GetVolume() ,Vision.MovieDirector.Editor.Setting.DefaultTTSConfigFormat , GetSpeechRate(), false);
        var uid = EvravelLoginWindow.SigninedUser.ID.ToString();

        // The callback builds a playable result from the response and sets its Content to the
        // truncated text. It then prepares and plays the result, restores the buttons and label,
        // and hides the task panel.
        TTSHelper.BeginTTSMix(uid, conf, tsk => {
            var resultTTS = TTSHelper.CreateResult(tsk);
            resultTTS.Content = txt;
            TTSHelper.Prepare(resultTTS);
            TTSHelper.PlayWhenReady(resultTTS);
            enableButtons();
            pre_text.text = "试听";
          
            VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);

            previewAudio.gameObject.SetActive(false); // 让试听按钮蓝色
            previewAudio.gameObject.SetActive(true);

            return;
        });
    }

    private void enableButtons()
    {
        blockEvents = false;
        downloadAudio.interactable = true;
        previewAudio.interactable = true;
        TTSHistory.interactable = true;
    }

    private void disableButtons()
    {
        blockEvents = true;
        downloadAudio.interactable = false;
        previewAudio.interactable = false;
        TTSHistory.interactable = false;
    }

    private void downloadAudioClicked()
    {
        if (blockEvents) { return; }
        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(true);

        VisionGlobalCanvas.TTSMixingTaskPanel.Log("语音合成中, 请稍后");
        disableButtons();
        // Order matters: FinishConfig must fill conf before CreateTTSTaskEvravel passes it on.
        // Unlike the preview path, login is checked only after the buttons are disabled, so
        // CreateTTSTaskEvravel has to re-enable them when no user is signed in.
        FinishConfig();
        CheckUserLogin();
        CreateTTSTaskEvravel();
    }

    private void CreateTTSTaskEvravel()
    {

        if (EvravelLoginWindow.SigninedUser == null)
        {
            enableButtons();
            VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);
            EvravelLoginWindow.NeedsLogin(); return;
        }

        TTSHelper.BeginTTSMix(EvravelLoginWindow.SigninedUser.ID.ToString(),
            conf, onCreateTaskFinished);
    }


    private void onCreateTaskFinished(ResponseTTSTask obj)
    {

        // Kept in a field because onReadyTTSCallback, invoked later by TTSHelper, copies this
        // result's localFile.
        lastTTSRes = TTSHelper.CreateResult(obj, txtField.text);
        TTSHelper.Prepare(lastTTSRes);
        TTSHelper.GetReadyCallback(lastTTSRes, onReadyTTSCallback);
    }

    private void onReadyTTSCallback()
    {
        // The save dialog is asynchronous. The buttons are re-enabled and the panel hidden right
        // away, while the copy, which overwrites any existing file, happens only when the dialog's
        // callback runs.
        FileBrowser.SaveFileAsync("WAV文件|*.wav", file =>
        {
            Storage.Copy(lastTTSRes.localFile, file , true);
            Debug.Log("CreateOK:" + file);
        });

        enableButtons();
        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);

    }

    private void CheckUserLogin() { }

    public void FinishConfig()
    {
        var Specker = window.ConfigPanel.GetActivedSpecker();
        // Uses the full input text, unlike the preview path, which truncates it to
        // previewSpeechLength.
        conf = EvravelTTSUtil.CreateTaskConfigutation(Specker.id, txtField.text,
            window.ConfigPanel.GetActiveService(), GetVolume(),
            Vision.MovieDirector.Editor.Setting.DefaultTTSConfigFormat,
            GetSpeechRate(),false);
    }


    private int GetVolume()
    {
        // Truncates the slider value and raises anything below 1 to 1; for example, 0.6 becomes 1
        // and 57.9 becomes 57.
        int vol = (int)volume.value;
        if (vol < 1) { vol = 1; }
        return vol;
    }

    private int GetSpeechRate() {
        // Truncated toward zero like the volume, but with no lower bound applied.
        return (int)spech.value;
    }
}
