/*
 * Drives the preview player from a transport bar: click listeners call the static Player for play,
 * pause, two-second seeks, loop toggle and double speed, and the space key toggles play and pause
 * when no other editing mode is busy. Which of the Play and Pause buttons is visible encodes the
 * bar's view of the playback state. FixedUpdate compares that with Player.isPlaying and calls
 * PausePlayer or ResumePlayer to resync when playback starts or stops by other means.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Vision.MovieDirector;
using UnityEngine.EventSystems;

public class PlayerButton : MonoBehaviour
{
    public Button LoopPlay;
    public Button BackStep;
    public Button ForwardStep;
    public Button PlayButton;
    public Button PauseButton;
    public Button FastSpeedPreview;
    public Button playOnlyExceptCamera;
    public Color EnableColor;
    public Color DisableColor;

    bool isDoubleSpeedPlay;
    [SerializeField] Graphic[] FastSpeedPreviewStyleGraphics;
    [SerializeField] Graphic LoopPlayGrahic;

    /// <summary>
    /// Frame number up to which the space shortcut is blocked; e.g. set to Time.frameCount + 1 in
    /// frame F, space is ignored in frames F and F+1 and works again in F+2.
    /// </summary>
    public static int StopFrame { get; internal set; }

    private void Start()
    {
        RegisterEvent();
        // Starts paused, which also shows the Play button so FixedUpdate's check agrees with the
        // player.
        PausePlayer();
    }

    private void OnDestroy()
    {
        UnRegisterEvent();
    }

    void Update()
    {
        // Editing-mode checks come first, then the key press, then the focused InputField check.
        if (canActiveSpaceControl() && UserInputUtility.GetDown(KeyCode.Space) && CanSpaceQuickStart())
        {
            PlayOrPausePlay();
        }
    }

    /// <summary>
    /// Needs an active EventSystem; with nothing selected the null-conditional yields null and the
    /// negation gives true, while a focused InputField blocks the toggle so space is typed as text.
    /// </summary>
    bool CanSpaceQuickStart() => !EventSystem.current.currentSelectedGameObject?.GetComponent<InputField>();
    void PlayOrPausePlay()
    {
        if (Player.isPlaying)
        {
            PausePlayer();
        }
        else
        {
            ResumePlayer();
        }
    }

    bool canActiveSpaceControl()
    {
        if (CanvasLayerEditor.isCanvasActiveEditing)
        {
            return false;
        }
        if (Editor3D_RolePath.Singleton?.Editing == true)
        {
            return false;
        }
        if (StopFrame>=Time.frameCount)
        {
            return false;
        }
        return true;
    }

    private void FixedUpdate()
    {
        // An active Pause button means the bar shows playing; if the player has stopped, switch
        // the bar to paused, and the reverse below.
        if (PauseButton.gameObject.activeInHierarchy)
        {
            if (!Player.isPlaying)
            {
                PausePlayer();
            }
        }
        else
        {
            if (Player.isPlaying)
            {
                ResumePlayer();
            }
        }
    }

    void RegisterEvent()
    {
        LoopPlay.onClick.AddListener(TrySetLoopPlay); 
        BackStep.onClick.AddListener(ElapseBackword);
        ForwardStep.onClick.AddListener(ElapseForward);
        PlayButton.onClick.AddListener(ResumePlayer);
        PauseButton.onClick.AddListener(PausePlayer);
        FastSpeedPreview.onClick.AddListener(FastSpeedPreviewClicked);
        playOnlyExceptCamera.onClick.AddListener(ResumePlayerAndBanCameraFlow);
    }

    void UnRegisterEvent()
    {
        LoopPlay.onClick.RemoveListener(TrySetLoopPlay);
        BackStep.onClick.RemoveListener(ElapseBackword);
        ForwardStep.onClick.RemoveListener(ElapseForward);
        PlayButton.onClick.RemoveListener(ResumePlayer);
        PauseButton.onClick.RemoveListener(PausePlayer);
        FastSpeedPreview.onClick.RemoveListener(FastSpeedPreviewClicked);
    }
    void FastSpeedPreviewClicked()
    {
        // The speed state lives only in this flag: each click flips it, applies the matching
        // Player speed, then tints every style graphic with EnableColor or DisableColor.
        isDoubleSpeedPlay = !isDoubleSpeedPlay;
        if (isDoubleSpeedPlay)
        {
            Player.DoubleSpeedPreview();
        }
        else
        {
            Player.NormalSpeedPreview();
        }
        for (int i = 0; i < FastSpeedPreviewStyleGraphics.Length; i++)
        {
            HandleGraphic(FastSpeedPreviewStyleGraphics[i], isDoubleSpeedPlay);
        }
    }
    void ResumePlayerAndBanCameraFlow()
    {
        // Resume(true) here versus Resume(false) in ResumePlayer is the only difference between
        // the two play paths.
        Player.Resume(true);
        // Starting playback clears the runtime editor's selection.
        VAEditor.RuntimeEditor_BT.Selection.activeObject = null;
        PauseButton.gameObject.SetActive(true);
        PlayButton.gameObject.SetActive(false);
        playOnlyExceptCamera.gameObject.SetActive(false);
    }
    void ResumePlayer()
    {
        Player.Resume(false);
        VAEditor.RuntimeEditor_BT.Selection.activeObject = null;
        PauseButton.gameObject.SetActive(true);
        PlayButton.gameObject.SetActive(false);
        playOnlyExceptCamera.gameObject.SetActive(false);
    }

    void PausePlayer()
    {
        Player.Pause();
        PauseButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        playOnlyExceptCamera.gameObject.SetActive(true);
    }

    void ElapseForward()
    {
        // Seeks a fixed two seconds from the current time, e.g. 5.5 to 7.5; no clamping happens
        // here, so range handling is left to Player.Seek.
        Player.Seek(Player.Time.time+2f);
    }

    void ElapseBackword()
    {
        Player.Seek(Player.Time.time - 2f);
    }

    void TrySetLoopPlay()
    {
        // LoopReverse returns the new loop state, which picks the loop icon's tint.
        var loop = Player.Setting.LoopReverse();
        HandleGraphic(LoopPlayGrahic, loop);
    }

    void HandleGraphic(Graphic graphic, bool value)
    {
        graphic.color = value ? EnableColor : DisableColor;
    }
}
