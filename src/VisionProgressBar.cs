/*
 * Progress panel reached through a static singleton: UpdateDetails shows it with a title, a
 * message, clamped progress and an optional cancel button. Pressing cancel sets Interactable
 * false, which raises the static CancelClicked flag for other code to poll.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class VisionProgressBar : RectMonoBehaviour
{
    internal static VisionProgressBar singleton;
    public static bool CancelClicked = false;
    [SerializeField] Button cancel;
    [SerializeField] Slider progress;
    [SerializeField] Text title;
    [SerializeField] Text message;

    bool interactable;

    protected override void Awake()
    {
        singleton = this;

        gameObject.SetActive(false);

        cancel.onClick.AddListener(cancelBtnClicked);
    }

    private void cancelBtnClicked()
    {
        Interactable = false;
    }

    protected override void OnDestroy()
    {
        singleton = null;
    }

    void setInteractable(bool val)
    {
        CancelClicked = !val;
        interactable = val;
        cancel.interactable = val;
    }

    public void UpdateDetails(string title, string msg, float progress, bool showBtn = false)
    {
        gameObject.SetActive(true);

        cancel.gameObject.SetActive(showBtn);
        this.title.text = title;
        this.message.text = msg;
        this.progress.value = Mathf.Clamp01(progress);
    }

    /// <summary>
    /// Setting true clears CancelClicked and re-enables the button; both accessors need a live
    /// instance, since OnDestroy clears singleton.
    /// </summary>
    public static bool Interactable { get => singleton.interactable; set => singleton.setInteractable(value); }
}
