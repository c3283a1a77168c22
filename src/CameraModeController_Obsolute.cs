/*
 * Single-button variant of the camera-mode display: it colors a background, icon and label from
 * VAEditor.Actived and shows a hover highlight while the pointer is over it. Like the tab
 * controller, it waits one second, draws the current state and calls VAEditor.TryEnable, then
 * polls each frame and redraws only on change. Clicks flip a separate m_isON flag and broadcast it
 * as a "SwitchCameraMode" notification; the drawing never reads that flag, only VAEditor.Actived.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class CameraModeController_Obsolute : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image background;
    [SerializeField] private Image icon;
    [SerializeField] private Text txtField;

    /// <summary>
    /// Toggled only by clicks and sent with the notification; independent of updatedState.
    /// </summary>
    bool m_isON;
    bool updatedState;
    [SerializeField] Color Grey;
    [SerializeField] Color GreyDeep;
    [SerializeField] Color Blue;

    [SerializeField] Graphic pointerStayGraphic;

    void Start()
    {

        // Passing null works because OnPointerExit ignores its event data; this hides the hover
        // graphic at startup.
        OnPointerExit(null);
        CoroutineHelper.DoInLater(() =>
        {
            UpdateGraphicState(VAEditor.Actived);

            VAEditor.TryEnable();
        }, 1);
    }

    void Update()
    {
        var actived = VAEditor.Actived;
        if (updatedState != actived)
        {
            UpdateGraphicState(actived);
        }
    }

    void UpdateGraphicState(bool newState)
    {

        // Cached before painting so Update stops calling this until VAEditor.Actived changes
        // again.
        updatedState = newState;
        if (newState)
        {
            background.color = Blue;
            // Active state is a blue background with white icon and text; the inactive branch uses
            // Grey and GreyDeep.
            icon.color = txtField.color = Color.white;
        }
        else
        {
            background.color = Grey;
            icon.color = txtField.color = GreyDeep;
        }
        // The label uses a Unity rich-text size tag so the state word after the title renders at
        // size 12.
        txtField.text = "3D编辑器<size=12>(" + (newState ? "激活" : "已关闭") + ")</size>";
    }

    private void OnStateChanged()
    {
        Vision.MovieDirector.Editor.Notifications.SendNotification("SwitchCameraMode", m_isON);
    }

    #region Mouse hover/click

    public void OnPointerClick(PointerEventData eventData)
    {
        // The first click sends true, since m_isON starts false.
        m_isON = !m_isON;
        OnStateChanged();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStayGraphic.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStayGraphic.gameObject.SetActive(false);
    }
    #endregion
}
