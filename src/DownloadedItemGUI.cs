/*
 * Shows download progress on a slider and swaps the download icon for a cancel button while the
 * pointer is over the item. Clicking cancel raises onCancelDownloadClicked for listeners to
 * handle. Enabling or disabling the item resets progress to zero and shows the icon again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DownloadedItemGUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Slider progressSlider;
    [SerializeField]
    Button CancelBtn;
    [SerializeField]
    MaskableGraphic downloadIcon;

    public UnityEvent onCancelDownloadClicked = new UnityEvent();

    void Start()
    {
        CancelBtn.onClick.AddListener(cancelBtnClicked);
    }

    private void OnEnable()
    {
        reset();
    }

    private void OnDisable()
    {
        reset();
    }

    private void cancelBtnClicked()
    {
        onCancelDownloadClicked?.Invoke();
    }

    private void reset()
    {
        progressSlider.value = 0;
        // Passing null works because OnPointerExit ignores its event data; the cancel button is
        // hidden and the icon shown.
        OnPointerExit(null);
    }

    public void UpdateProgress(float p)
    {
        progressSlider.value = Mathf.Clamp01(p);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetCancelBtnEnable(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetCancelBtnEnable(false);
    }

    void SetCancelBtnEnable(bool state)
    {
        CancelBtn.gameObject.SetActive(state);
        downloadIcon.gameObject.SetActive(!state);
    }
}
