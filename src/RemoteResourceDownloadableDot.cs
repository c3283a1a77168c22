/*
 * A small status badge for a remote asset. It switches between a not-downloaded mark, a
 * downloading fill bar and a hidden download state bar, and forwards its preview button's clicks
 * to an assignable callback.
 */
using TalbevikCor.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RemoteResourceDownloadableDot : MonoBehaviour
{
    [SerializeField] private Graphic not_downloaded;
    [SerializeField] private Image downloadingGraphic;
    [SerializeField] private Image downloadingGraphicBackground;
    [SerializeField] private Button previewButton;
    public Action previewButtonClick;
    void Start()
    {
        // The callback is wrapped so an exception from it is logged instead of escaping the
        // button's click handler.
        previewButton?.onClick.AddListener(() => {
            try
            {
                previewButtonClick?.Invoke();
            }
            catch (Exception e) {
                TalbevikDebug.LogError("PreviewButton callback failure");
                TalbevikDebug.LogError(e.Message);
            }
        });
    }

    public void SetPreviewButton(bool visible)
    {
        previewButton.gameObject.SetActive(visible);
    }

    public void SetProgress(float progress)
    {
        // Both progress and loading updates reactivate the badge's own GameObject in case it was
        // hidden.
        this.gameObject.SetActive(true);
        downloadingGraphic.fillAmount = progress;
    }

    public void SetLoading(bool v)
    {
        this.gameObject.SetActive(true);
        downloadingGraphicBackground.gameObject.SetActive(v);
        not_downloaded.gameObject.SetActive(!v);
    }

    GameObject downloadStates;
    public void DownloadStateBar(bool v)
    {
        if (!downloadStates)
        {
            // The background image's parent is looked up once and cached; showing or hiding it
            // covers everything under that parent.
            downloadStates = downloadingGraphicBackground.transform.parent.gameObject;
        }
        downloadStates.SetActive(v);
    }

}

public class UnityAssetStatusEvent : UnityEvent<RemoteAssetStatus>
{
}
