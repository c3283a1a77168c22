/*
 * Drives the floating music bar: it shows the player's current time against the capture length
 * every frame, and its buttons forward to static calls on backgroundMusicUtility. Start registers
 * the bar with that utility, which deactivates it right away, so the bar starts hidden until
 * ShowFloatingBar animates it in. While the bar is enabled, a click on empty space fires the hide
 * button's whole listener chain. That chain ends in HideAllShownInstance, which hides this bar and
 * the other panels. SetActive runs one fade coroutine at a time, and the bar's width shrinks and
 * grows with its alpha.
 */
using TalbevikCor.Unity;
using System.Collections;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;

public class backgroundMusicFloatingBar : RectMonoBehaviour
{
    [UnityEngine.SerializeField]
    UnityEngine.UI.Text timeInfoText;
    [UnityEngine.SerializeField]
    UnityEngine.UI.Button setting;
    [UnityEngine.SerializeField]
    UnityEngine.UI.Button volume;
    [UnityEngine.SerializeField]
    UnityEngine.UI.Button list;
    [UnityEngine.SerializeField]
    UnityEngine.UI.Button deleteAll;
    [UnityEngine.SerializeField]
    UnityEngine.UI.Button hidePanel;

    [UnityEngine.SerializeField]
    backgroundMusicFloatingBarVolume volumeSlide;

    /// <summary>
    /// Handle of the running show/hide coroutine, kept so a new SetActive can stop the old one
    /// first.
    /// </summary>
    IEnumerator animCor;
    /// <summary>
    /// Full width read once at Start, before any animation has scaled the rect; later widths are
    /// this value times the current alpha.
    /// </summary>
    float originWidth;
    override protected void Start()
    {
        // Falls back to a child search that includes inactive objects, because the volume slider
        // is usually hidden at this point.
        if (!volumeSlide) { volumeSlide = GetComponentInChildren<backgroundMusicFloatingBarVolume>(includeInactive: true); }
        originWidth = Rect.rect.size.x;
        // tellInstance deactivates this object, so the bar is hidden from its first frame.
        backgroundMusicUtility.tellInstance(this);
        setting.onClick.AddListener(showSettingPanel);
        volume.onClick.AddListener(showVolumeSlider);
        list.onClick.AddListener(showListBgmPanel);
        deleteAll.onClick.AddListener(deleteAllBgm);
        hidePanel.onClick.AddListener(hideThisBar);
        hidePanel.onClick.AddListener(showFlexButtonIfItShouldBe);
        hidePanel.onClick.AddListener(hideListIfItAlreadyDisplayed);
        // Listeners run in the order they were added, so hideOthers runs last; it hides every
        // shown panel and updates the quick button.
        hidePanel.onClick.AddListener(hideOthers);


    }

    private void Update()
    {
        // Rewritten every frame as "current / total", with both values formatted by TimelineText.
        timeInfoText.text = string.Concat(TimelineText.GetTimeString(Player.Time.time, true), " / ", TimelineText.GetTimeString(Player.CaptureMaxLength, true));
    }

    override protected void OnEnable()
    {
        // Registers the empty-space handler each time the bar becomes enabled.
        VisionEditorLayoutTopmostLow.SetOnMask(onClickEmptySpace);
    }

    private void onClickEmptySpace()
    {
        // Reuses the hide button's listeners so that an outside click acts just like pressing
        // hide, then clears the mask so the handler does not fire again.
        hidePanel.onClick.Invoke();
        VisionEditorLayoutTopmostLow.Clear();
    }

    private void hideOthers()
    {
        backgroundMusicUtility.HideAllShownInstance();
    }

    private void hideListIfItAlreadyDisplayed()
    {
    }

    private void showFlexButtonIfItShouldBe()
    {
    }

    private void hideThisBar() { }

    private void deleteAllBgm()
    {
        backgroundMusicUtility.DeleteAllBgmFromProjectInstance();
        
    }

    private void showListBgmPanel()
    {
        backgroundMusicUtility.ShowListPanel();
    }

    private void showVolumeSlider()
    {
        volumeSlide.SetActive();
    }

    private void showSettingPanel()
    {
        backgroundMusicUtility.ShowSettingPanel();
    }

    public void SetActive(bool visible)
    {
        
        // Stops any previous animation so two coroutines do not fight over alpha and width.
        if (animCor != null) { TalbevikCor.Unity.CoroutineHelper.Kill(animCor); }
        animCor = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(showhideAnimate(visible));
    }

    IEnumerator showhideAnimate(bool visible)
    {
        // Waits one frame, then forces the object active so that a hidden bar can play its
        // animation.
        yield return null;
        gameObject.SetActive(true);
        UnityEngine.CanvasGroup group = VisionHelper.RawComponent<UnityEngine.CanvasGroup>(this);
        // Hiding fades only to 0.6; the object is deactivated once the fade reaches that value.
        float destinateAlpha = visible ? 1 : 0.6f;
        while (true)
        {
            UnityEngine.Vector2 xx = Rect.rect.size;
            if (UnityEngine.Mathf.Abs(group.alpha - destinateAlpha) < 0.01f)
            {
                group.alpha = destinateAlpha;
                xx.x = destinateAlpha * originWidth;
                Rect.sizeDelta = xx;
                break;
            }
            // Each frame closes 22.5% of the remaining gap: from 0.6 toward 1 the alpha goes 0.69,
            // 0.76, and so on, and the gap falls below 0.01 after about 15 frames; the width
            // follows, for example 0.69 × originWidth.
            group.alpha = UnityEngine.Mathf.Lerp(group.alpha, destinateAlpha, 0.225f);
            xx.x = group.alpha * originWidth;
            Rect.sizeDelta = xx;
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        animCor = null;
        // The final active state is applied only after the loop ends, so a hidden bar stays
        // visible while it fades.
        gameObject.SetActive(visible);

    }
}
