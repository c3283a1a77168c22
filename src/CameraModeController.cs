/*
 * Shows which of two tabs, 3D editor or preview, matches whether VAEditor is active. One second
 * after Start it paints the editor tab as active and asks VAEditor to enable. From then on Update
 * polls VAEditor.Actived each frame and repaints both tabs only when the value differs from the
 * cached updatedState. A static reference to the latest started instance lets SetVisible hide it.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class CameraModeController : MonoBehaviour
{
    [SerializeField] CameraModeTypeTab editorMode;
    [SerializeField] CameraModeTypeTab previewMode;
    /// <summary>
    /// Last state drawn onto the tabs; Update compares against it so colors change only on a
    /// transition.
    /// </summary>
    bool updatedState;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so SetVisible does nothing once the controller is
    /// destroyed.
    /// </summary>
    private static CameraModeController lastActived;

    void Start()
    {
        lastActived = this;
        const float afterEditorLoaded = 1f;
        editorMode.OnClick.AddListener(enable3DEditorMode);
        previewMode.OnClick.AddListener(enablePreviewMode);
        CoroutineHelper.DoInLater(() =>
        {
            // If TryEnable leaves the editor inactive, the next Update sees updatedState true
            // against Actived false and repaints preview as active.
            UpdateGraphicState(true);

            VAEditor.TryEnable();
        }, afterEditorLoaded);
    }

    private void OnDestroy()
    {
        lastActived = null;
    }

    private void enablePreviewMode()
    {
    }

    private void enable3DEditorMode()
    {
    }

    void Update()
    {
        var actived = VAEditor.Actived;
        if (updatedState != actived)
        {
            UpdateGraphicState(actived);
        }
    }

    void UpdateGraphicState(bool v)
    {
        if (v)
        {
            editorMode.SetItemActive();
            previewMode.SetItemDeactive();
        }
        else
        {
            editorMode.SetItemDeactive();
            previewMode.SetItemActive();
        }
        updatedState = v;
    }

    internal static void SetVisible(bool visible)
    {
        TalbevikDebug.LogObsoleteMsg("不在使用此方案切换UI界面");
        // Logs an obsolete-use message, then hides the last started controller's GameObject if one
        // exists.
        lastActived?.gameObject.SetActive(false);
    }
}
