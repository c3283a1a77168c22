/*
 * One on-screen download panel driven through static methods that write to the instance registered
 * in Start. Callers set its title, text and progress and show or hide it; while a DetailProvider
 * is set, Update overwrites those three fields from it every frame. Hiding the panel also clears
 * the provider and the close and cancel callbacks, so they must be set again after each show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DownloaderGUI : RectMonoBehaviour
{
    public static DownloadProgressDetailProvider DetailProvider;
    private static DownloaderGUI singleton;
    private static Action onClosed;
    private static Action onCanceled;
    [SerializeField] Text titleText;
    [SerializeField] Text tipsText;
    [SerializeField] Slider progressSlider;

    [SerializeField] Button Cancel;
    [SerializeField] Button Close;

    protected override void Start()
    {
        base.Start();
        Cancel.onClick.AddListener(CancelButtonClicked);
        Close.onClick.AddListener(CloseButtonClicked);
        // The static setters dereference singleton, so they need Start to have run; Start hides
        // the panel straight away.
        singleton = this;
        DisableGUI();
    }
    private void Update()
    {
        if (DetailProvider != null)
        {
            SetTitle(DetailProvider.GetTitle());
            SetText(DetailProvider.GetDescription());
            SetProgress(DetailProvider.GetProgress());
        }

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        singleton = null;
    }
    void CloseButtonClicked()
    {
        onClosed?.Invoke();
        DisableGUI();
    }

    void CancelButtonClicked()
    {
        onCanceled?.Invoke();
    }

    public static void SetTitle(string txt)
    {
        singleton.titleText.text = txt;
    }

    public static void SetText(string txt)
    {
        singleton.tipsText.text = txt;
    }

    public static void SetProgress(float value)
    {
        // Clamped to 0..1, e.g. 1.2 shows a full bar.
        value = Mathf.Clamp01(value);
        singleton.progressSlider.value = value;
    }

    public static void EnableGUI()
    {
        singleton.gameObject.SetActive(true);
    }

    public static void DisableGUI()
    {
        singleton.gameObject.SetActive(false);
        ClearProperties();
    }

    public static void ClearProperties()
    {
        DetailProvider = null;
        onCanceled = null;
        onClosed = null;
    }
}
