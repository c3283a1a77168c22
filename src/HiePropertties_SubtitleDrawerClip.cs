/*
 * Edits one subtitle line in a list row: the row holds a Subtitle in reference, shows its text and
 * start and end times, and writes each edit back into that object before redrawing the timeline
 * and re-seeking the subtitle player. A duration estimate built from character and pause-mark
 * counts drives end-time fitting and both ways of splitting a line, at the caret or at each
 * newline. Speech synthesis goes through BinginMixing, which needs a signed-in user, and its
 * callbacks can resize the line to the audio length, place an audio clip at the line's start and
 * split the line. SetParagraph must bind a subtitle before the edit handlers run, since they read
 * reference, and Recycle clears it again.
 */
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Implements IRecyclable through Prepare and Recycle, so a pooled row can be rebound to another
/// subtitle.
/// </summary>
public class HiePropertties_SubtitleDrawerClip : GridLayoutChildCustom,IRecyclable
{
    [SerializeField]
    VisionClipTimeFieldInput from;

    [SerializeField]
    VisionClipTimeFieldInput to;

    [SerializeField]
    Text txt;

    [SerializeField]
    InputField txtInput;

    [SerializeField]
    Button delete = null;

    [SerializeField]
    Button createBefore = null;

    [SerializeField]
    Text indexDisplay;


    /// <summary>
    /// The subtitle this row edits; it is null while the row is recycled, and
    /// HiePropertties_SubtitleDrawerClipVisible treats that as hidden.
    /// </summary>
    [HideInInspector]
    public Subtitle reference = null;
    /// <summary>
    /// Lower bound set by SetTimeClamp; fromTimeFieldChanged keeps the start at or above it.
    /// </summary>
    [HideInInspector]
    public float minTime = 0;
    /// <summary>
    /// Upper bound set by SetTimeClamp; toTimeFieldChanged keeps the end at or below it, and
    /// ForceSetClipNewEnd uses it to choose its path.
    /// </summary>
    [HideInInspector]
    public float maxTime = 0;
    [SerializeField]
    uguiTextLogger readcalculate;
    [SerializeField]
    Button applyTimeCalculate;


    [SerializeField]
    Button tts;
    [SerializeField]
    Button tts_prev;
    [SerializeField]
    Button tts_prev_stop;
    [SerializeField]
    Button tts_split;

    [SerializeField]
    Button tts_autoParam;

    /// <summary>
    /// Last synthesis result; AutoResizeByAudioLenth reads its audio length, and Prepare and
    /// Recycle clear it.
    /// </summary>
    private TTSMixerResult ttsResult;

    /// <summary>
    /// Copied every frame while the input has focus, so the value is still there after focus moves
    /// to the split button.
    /// </summary>
    private int ttsCaretPosition;
    private Func<bool> stopPreviewCallback;
    private HiePropertties_SubtitleDrawerClipVisible m_Visible;

    protected override void Start()
    {
        from.onSubmitTime.AddListener(fromTimeFieldChanged);
        to.onSubmitTime.AddListener(toTimeFieldChanged);
        delete.onClick.AddListener(deleteButtonClicked);
        createBefore.onClick.AddListener(createItemBeforeClicked);
        txtInput.onValueChanged.AddListener(txtInputeChanged);
        txtInput.onEndEdit.AddListener(txtInputSubmitValue);
        applyTimeCalculate.onClick.AddListener(tryApplyTimeDetails);
        tts.onClick.AddListener(enableTTSPanel);
        tts_prev.onClick.AddListener(playSourceIfItExist);
        tts_prev_stop.onClick.AddListener(stopPlaySourceIfItExist);
        // The stop button starts hidden; ResetPreviewClipStatus shows either it or the play
        // button, never both.
        tts_prev_stop.gameObject.SetActive(false);
        tts_split.onClick.AddListener(toSplitTTSAtCursorPointerPos);
        tts_autoParam.onClick.AddListener(toSplitTTSByContentParagraph);
    }

    private void Update()
    {

        if (txtInput.isFocused)
        {
            ttsCaretPosition = txtInput.caretPosition;
            // Shift+Return in the focused input asks the parent drawer to add a new line.
            if (UserInputUtility.Shift && UserInputUtility.GetDown(KeyCode.Return))
            {
                GetComponentInParent<HiePropertties_SubtitleDrawer>()?.SendCreateNewAnInput();
            }
        }
        // If playback stopped some other way while the stop button shows, the buttons go back to
        // the play state.
        if (tts_prev_stop.gameObject.activeInHierarchy&&Player.isPlaying ==false)
        {
            ResetPreviewClipStatus();
        }
    }

    private void ResetPreviewClipStatus(bool isPlaying = false)
    {
        tts_prev  .gameObject.SetActive(!isPlaying);
        tts_prev_stop.gameObject.SetActive(isPlaying);
    }

    private void playSourceIfItExist()
    {
        Player.Seek(reference.start);
        // The end is copied into a float now, so later edits to reference.end do not move the stop
        // point of a running preview.
        float stopTime=reference.end;
        TalbevikDebug.LogWarning($"Preview start while {reference.start} - {reference.end}");
        // The callback serves as the stop condition passed to Player.Play; it pauses and resets
        // only once the player time reaches the line's end.
        stopPreviewCallback = () =>
        {
            bool b = Player.Time.time >= stopTime;
            if (b)
            {
                Player.Pause();
                ResetPreviewClipStatus();
                stopPreviewCallback = null;
            }
            return b;
        };
        Player.Play(stopPreviewCallback);
        ResetPreviewClipStatus(true);
    }

    private void stopPlaySourceIfItExist()
    {
        // The stop button pauses playback at once, whether or not the line's end time is reached.
        Player.Pause();
        ResetPreviewClipStatus();
        stopPreviewCallback = null;
    }

    private void toSplitTTSByContentParagraph()
    {
        // With auto-configure on, the text is synthesised after the voice is confirmed and the
        // split uses the real audio length; otherwise it uses the estimate.
        if (Vision.MovieDirector.Editor.Setting.AutoConfigSubtitleWhileTTSGen)
        {
            VisionGlobalCanvas.TTSMixingPanel.CheckVoice((bool comfirm) =>
            {
                if (comfirm)
                {
                    VisionGlobalCanvas.TTSMixingPanel.SetActive(false);
                    TTSAndRetrim();
                }
            });

        }
        else
        {
            SplitStrings(GetPreferTimeForCurrent());
        }
    }

    /// <summary>
    /// Sets the line's end to start + duration, then, if the content has newlines, replaces it with
    /// one subtitle per segment, each getting a share of duration by character count. Example:
    /// "ab\ncd" (5 chars), start 10, duration 5: "ab" runs 10 to 12, and "cd" starts at 3/5*5+10 =
    /// 13 and ends at 15.
    /// </summary>
    private void SplitStrings(float duration)
    {
        float itemEnd = reference.start + duration;
        resizeReferNewEnd(itemEnd);
        float tickTime = reference.start;
        int allcharCount = reference.content.Length;
        int AccumulateCount = 0;
        string regChar = "\n";
        string[] str = Regex.Split(reference.content, regChar);
        str =(str.ToList()).ToArray();
        int strLength = str.Length;
        // Content with no newline gives one segment, so the line is only resized and not replaced.
        if (strLength > 1)
        {
            for (int i = 0; i < strLength; i++)
            {
                string item = str[i];
                float istart = AccumulateCount * 1f / allcharCount * duration + tickTime;
                float iduration = item.Length * 1f / allcharCount * duration;
                float iend = istart + iduration;
                // Counting the separator leaves a gap for each newline, so each start matches the
                // segment's character offset in the full text.
                AccumulateCount += item.Length + regChar.Length;
                AddContent(item, istart, iend);
            }
            SubtitlePlayer.singleton.Delete(reference);
        }
        dataDirty();
        readcalculate.Log("分段完成");
    }

    private static void AddContent(string content, float istart, float iend)
    {
        // Empty segments, such as blank lines, add no subtitle, but their time share is still
        // skipped over.
        if (!string.IsNullOrEmpty(content))
        {
            var item = new Subtitle
            {
                start = istart,
                end = iend,
                content = content
            };
            SubtitlePlayer.singleton.Add(item);
        }
    }

    private float GetPreferTimeForCurrent()
    {
        return computeStringSpeechDaration(txtInput.text);
    }

    /// <summary>
    /// Synthesises the current text; when the audio is ready it closes the task panel, places the
    /// audio at the line's start and splits over the audio length.
    /// </summary>
    private void TTSAndRetrim()
    {
        BinginMixing((ResponseTTSTask tsk) =>
        {
            TTSMixerResult res = TTSHelper.CreateResult(tsk);
            res.Content = txtInput.text;
            TTSHelper.Prepare(res);
            ttsResult = res;
            
            TTSHelper.GetReadyCallback(res, () =>
            {
                VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);
                Timeline_SubtitleAudio.CreateAudio(res, reference.start);
                float audioTotalTime = res.Audio.length;
                SplitStrings(audioTotalTime);
            });
        });
    }

    private void toSplitTTSAtCursorPointerPos()
    {
        // A caret at 0, or at or past the end of the content, would leave one half empty, so
        // nothing is split.
        if (ttsCaretPosition == 0)
        {
            return;
        }

        var content = reference.content;
        if (content.Length == 0)
        {
            return;
        }
        if (ttsCaretPosition >= content.Length)
        {
            return;
        }
        // Both halves are trimmed, while the split time below still uses the caret's share of the
        // untrimmed length.
        var A = content.Substring(0, ttsCaretPosition).Trim();
        var B = content.Substring(ttsCaretPosition).Trim();

        var allCHarCount = content.Length;
        var duration = computeStringSpeechDaration(txtInput.text);

        var tempEnd = reference.start + duration;
        var clipEnd = reference.end;
        // When the estimated end passes the current end, the old end and the excess are passed to
        // SubtitlePlayer.MoveSubtitleAfter.
        if(tempEnd> clipEnd)
        {
            var deltaTime = tempEnd - clipEnd;
            SubtitlePlayer.MoveSubtitleAfter(clipEnd, deltaTime);
        }
       

        var appendStart = reference.start;
        // Example: caret 4 in 10 characters, start 20, duration 5: the second half starts at 20 +
        // 4/10*5 = 22.
        var toTimeByPercent = ttsCaretPosition * 1f / allCHarCount * duration;
        var appendEnd = appendStart + toTimeByPercent;


        float endA = computeStringSpeechDaration(A) + appendStart;
        float endB = computeStringSpeechDaration(B) + appendEnd;
        // The first half's estimated end is capped at the split time so it cannot overlap the
        // second half, which ends at its own estimate from the split.
        endA = endA > appendEnd ? appendEnd : endA;

        AddContent(A,appendStart, endA);
        AddContent(B, appendEnd, endB);
        SubtitlePlayer.singleton.Delete(reference);
        dataDirty();
    }

    private void enableTTSPanel()
    {
        VisionGlobalCanvas.TTSMixingPanel.ConfigTTS(onTTSPanelClosedCallback);
        VisionGlobalCanvas.TTSMixingPanel.SetActive(true);
        VisionHelper.SetNearBy(VisionGlobalCanvas.TTSMixingPanel.Rect, SubtitleEditorWindow.I.transform as RectTransform, 5f);

    }

    private void onTTSPanelClosedCallback(bool comfirm)
    {
        if (comfirm)
        {
            BinginMixing(mixCallback);
        }
    }

    private void BinginMixing(Action<ResponseTTSTask> callback)
    {
        // The login check comes before the task panel and the wait note, so with no signed-in user
        // neither is shown.
        Evravel.Account.User signedUser = EvravelLoginWindow.SigninedUser;
        if (signedUser == null)
        {
            EvravelLoginWindow.NeedsLogin();
            return;
        }
        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(true);
        VisionGlobalCanvas.TTSMixingTaskPanel.Log("语音合成中, 请稍后...");
        readcalculate.LogCustom("请稍后", Color.green);
        TTSTaskConfiguration conf = VisionGlobalCanvas.TTSMixingPanel.CreateConfig(txtInput.text);
        TTSHelper.BeginTTSMix(signedUser.ID.ToString(), conf, callback);
    }

    /// <summary>
    /// Handles synthesis started from the TTS panel: stores the result and, when it is ready,
    /// resizes to the audio length if auto-configure is on, passes it to TTSHelper.Speck and places
    /// the audio at the line's start.
    /// </summary>
    private void mixCallback(ResponseTTSTask obj)
    {
        TTSMixerResult res = TTSHelper.CreateResult(obj);
        res.Content = txtInput.text;
        TTSHelper.Prepare(res);

        ttsResult = res;
        TTSHelper.GetReadyCallback(res, () =>
        {
            readcalculate.Log("完成");
            VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);

            if (Vision.MovieDirector.Editor.Setting.AutoConfigSubtitleWhileTTSGen)
            {
                AutoResizeByAudioLenth();
            }
            TTSHelper.Speck(ttsResult);
            Timeline_SubtitleAudio.CreateAudio(res, reference.start);
            
        });
    }

    private void AutoResizeByAudioLenth()
    {
        float totalTime = ttsResult.Audio.length;
        float end = reference.start + totalTime;
        resizeReferNewEnd(end);
    }

    /// <summary>
    /// Lengthening goes through SubtitlePlayer.SetNewEndFor, while shortening sets end directly;
    /// both redraw the whole timeline.
    /// </summary>
    private void resizeReferNewEnd(float end)
    {
        float originalEnd = reference.end;
        if (end > originalEnd)
        {
            SubtitlePlayer.SetNewEndFor(reference, end);
        }
        else
        {
            reference.end = end;
        }
        UpdateTimeline();
    }

    private void UpdateTimeline()
    {
        Timeline_Subtitle.singleton.UpdateTimeline();
    }

    private void UpdateTimelineForThis()
    {
        Timeline_Subtitle.singleton.UpdateTimeline(reference);
    }

    /// <summary>
    /// Fits the end to the estimated speech time for the current text.
    /// </summary>
    private void tryApplyTimeDetails()
    {
        float duration = computeStringSpeechDaration(txtInput.text);
        float end = reference.start + duration;
        ForceSetClipNewEnd(end);
    }

    /// <summary>
    /// Ends below maxTime take the clamped path and redraw only this line; ends at or past maxTime
    /// go through resizeReferNewEnd, which can extend past the clamp.
    /// </summary>
    private void ForceSetClipNewEnd(float end)
    {
        if (end < maxTime)
        {
            toTimeFieldChanged(end);
            UpdateTimelineForThis();
        }
        else
        {
            resizeReferNewEnd(end);
        }
        dataDirty();
        ParentRedraw();
    }

    private void txtInputSubmitValue(string arg0)
    {
        makeStringChangedRecord();
        txtInputeChanged(arg0);
    }

    private void makeStringChangedRecord()
    {
    }

    private void txtInputeChanged(string arg0)
    {
        // Trailing whitespace is dropped before storing, so the saved content can differ from what
        // the field shows.
        arg0 = arg0.TrimEnd();
        UptateTTSTipsText(arg0);
        reference.content = arg0;
        dataDirty();
    }

    private void UptateTTSTipsText(string arg0)
    {
        float total = computeStringSpeechDaration(arg0);
        readcalculate.Log($"语音估算:{total.ToString("F")} s");
    }

    /// <summary>
    /// Estimate in seconds: 0.33 per character plus 0.67 per pause mark not at the end, all times
    /// 0.6. Example: 10 characters ending in a full stop with one comma inside give (10*0.33 +
    /// 1*0.67)*0.6 = 2.382.
    /// </summary>
    private float computeStringSpeechDaration(string arg)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return 0;
        }
        int charCount = arg.Length;

        string pauseRegStr = "[：。，？！、；“”‘’]";
        // Trailing pause marks are trimmed so they add no pause time, but the character count was
        // taken before the trim, so they still count as characters.
        arg = arg.TrimEnd(pauseRegStr.ToArray());
        int puaseCount = Regex.Matches(arg, pauseRegStr).Count;
        return   (charCount * 0.33f + puaseCount * 0.67f) * 0.6f;
    }

    private void createItemBeforeClicked()
    {
        Timeline_Subtitle.singleton.CreateSubtitleBefore(this);
    }

    internal void SetTimeClamp(float min, float max)
    {
        minTime = min;
        maxTime = max;
    }

    private void deleteButtonClicked()
    {
        Timeline_Subtitle.singleton.Delete(this);
    }

    private void toTimeFieldChanged(float arg0)
    {
        // The end stays at least 0.25 s after the start and at most maxTime, and the field shows
        // the clamped value.
        float min = reference.start + 0.25f;
        float nT = Mathf.Clamp(arg0, min, maxTime);
        reference.end = nT;
        to.SetTime(nT);
        UpdateTimelineForThis();
    }

    private void fromTimeFieldChanged(float arg0)
    {
        // The start stays at least 0.125 s before the end and no lower than minTime.
        float max = reference.end - 0.125f;
        float nT = Mathf.Clamp(arg0, minTime, max);
        reference.start = nT;
        from.SetTime(nT);
        UpdateTimelineForThis();
    }

    private void ParentRedraw()
    {
        GetComponentInParent<HiePropertties_SubtitleDrawer>()?.Refresh();
    }

    /// <summary>
    /// Redraws the timeline and re-seeks the subtitle player to the current play time, so the shown
    /// subtitle reflects the edit.
    /// </summary>
    private void dataDirty()
    {
        UpdateTimeline();
        SubtitlePlayer.singleton.Seek(Player.Time.time);
    }

    public void Prepare()
    {
        ttsResult = null;
        gameObject.SetActive(true);
    }
    public void Recycle()
    {
        gameObject.SetActive(false);
        reference = null;
        ttsResult = null;
    }

    /// <summary>
    /// The visibility controller is created and registered with Parent only on the first bind;
    /// later binds just update the sort index and fields.
    /// </summary>
    internal void SetParagraph(Subtitle line)
    {
        reference = line;
        if (visibleCtrl == null)
        {
            m_Visible = this.RawComponent<HiePropertties_SubtitleDrawerClipVisible>();
            visibleCtrl = m_Visible;
            m_Visible.Init(this);
            Parent.Register(this);
        }
        m_Visible.SubtitleIndex = line.index;
        string str = line.content;
        txtInput.text = str.Trim();
        UptateTTSTipsText(txtInput.text);
        from.SetTime(line.start);
        to.SetTime(line.end);
        indexDisplay.text = $"# {line.index}";
        if (txt)
        {
            txt.text = $" 共{line.end - line.start}秒";
        }
    }
}

/// <summary>
/// Lets the grid layout show a row only while it holds a subtitle and order rows by subtitle index.
/// </summary>
public class HiePropertties_SubtitleDrawerClipVisible : GridLayoutChildVisibleController
{
    HiePropertties_SubtitleDrawerClip element;
    public override bool Visible => element.reference != null;
    public override int SortIndex => SubtitleIndex;
    
    internal void Init(HiePropertties_SubtitleDrawerClip element)
    {
        this.element = element;
        
    }
    public int SubtitleIndex { get; internal set; }
}
