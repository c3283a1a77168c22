/*
 * Shows one background music clip as a list row, filled in through OnItemWasSet from the clip
 * stored in activeObject. Hovering the row swaps the duration text for the action buttons. Export,
 * play, pause and delete forward to backgroundMusicUtility. Play and pause flip which of the two
 * buttons is visible, and a stop callback from the audio previewer flips it back.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class backgroundMusicListLi : DataStructClip, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Text durationInfoTex;
    [SerializeField]
    Text clipNameField;
    Transform buttonContaienr;
    [SerializeField]
    Button export;
    [SerializeField]
    Button play;
    [SerializeField]
    Button pause;
    [SerializeField]
    Button setting;
    [SerializeField]
    Button delete;
    AudioClipUtilPreviewer audioPreviewre;
    /// <summary>
    /// Null when activeObject is not a BackgroundMusicClip.
    /// </summary>
    private BackgroundMusicClip contentClip
    {
        get
        {
            return activeObject as BackgroundMusicClip;
        }
    }

   

    void Start()
    {
        // The action buttons are shown and hidden together through export's parent, which must be
        // found before setButtonStates runs below.
        buttonContaienr = export.transform.parent;
        export.onClick.AddListener(ExportThisAudio);
        play.onClick.AddListener(playThisAudio);
        pause.onClick.AddListener(pauseAudioPlay);
        setting.onClick.AddListener(editThisAudioClip);
        delete.onClick.AddListener(deleteThisAudioClip);
        // Starts in the idle state: play shown, pause hidden, buttons collapsed behind the
        // duration text.
        SetPlayerState(false);
        setButtonStates(false);
    }

    protected override void OnItemWasSet()
    {

        // Shows the clip length in the timeline's time format.
        durationInfoTex.text = TimelineText.GetTimeString(contentClip.length, true);
        clipNameField.text = getDisplayName(contentClip.bgmName);

    }

    private string getDisplayName(string bgmName)
    {
        // A name of 17 or more characters is shortened by Ellipsis with a limit of 16; names of 16
        // or fewer characters are shown as they are.
        if (bgmName.Length > 16)
        {
            return VisionHelper.Ellipsis(bgmName, 16);
        }
        return bgmName;
    }

    private void deleteThisAudioClip()
    {
        backgroundMusicUtility.Delete(contentClip);
    }

    private void OnDisable()
    {
        // Stops the preview when the row is disabled, for example when the list hides; the null
        // check covers rows whose play button was never pressed.
        audioPreviewre?.Pause();
    }

    private void editThisAudioClip()
    {
        TalbevikDebug.NotImplementedException();
    }

    private void pauseAudioPlay()
    {
        backgroundMusicUtility.PausePreview();
        SetPlayerState(false);
    }

    private void playThisAudio()
    {
        backgroundMusicUtility.Preview(contentClip);
        // The previewer is fetched after playback starts so that its stop callback can return the
        // row to the play button.
        audioPreviewre = AudioClipUtilPreviewer.GetAudioPreviewer();
        audioPreviewre.SetPreviewCallback(onStopCall);
        SetPlayerState(true);
    }

    private void onStopCall()
    {
        SetPlayerState(false);
    }

    private void SetPlayerState(bool isPlaying)
    {
        // Exactly one of play and pause is visible at any time.
        play.gameObject.SetActive(!isPlaying);
        pause.gameObject.SetActive(isPlaying);
    }

    private void ExportThisAudio()
    {
        backgroundMusicUtility.Export(contentClip);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        setButtonStates(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        setButtonStates(false);
    }

    private void setButtonStates(bool v)
    {
        // Buttons and duration text swap places: hover shows the buttons and hides the duration.
        buttonContaienr.gameObject.SetActive(v);
        durationInfoTex.gameObject.SetActive(!v);
    }
}
