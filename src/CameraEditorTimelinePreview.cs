/*
 * Preview window that starts hidden. The hide button and Start both make the canvas group
 * transparent and non-interactive, then deactivate the object.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CameraEditorTimelinePreview : MonoBehaviour
{
    [SerializeField]
    private Button hideWindowButton;
    [SerializeField]
    private Text timeLabel;
    [SerializeField]
    private RawImage graphic;
    CanvasGroup canvasGroup;

    void Start()
    {
        hideWindowButton.onClick.AddListener(HideButtonClicked);
        // Fetched before HideButtonClicked runs, because makeInvisible needs the CanvasGroup.
        canvasGroup = GetComponent<CanvasGroup>();
        HideButtonClicked();
    }

    private void HideButtonClicked()
    {
        makeInvisible();
        gameObject.SetActive(false);
    }

    void makeVisible()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = canvasGroup.interactable = true;
    }
    void makeInvisible()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = canvasGroup.interactable = false;
    }
}
