/*
 * Edit panel for an animation clip's properties. Finishing an edit in the offset, next-offset,
 * start-time or end-time fields marks the panel dirty, and the next Update redraws it once and
 * clears the flag. The Close and OK buttons both just hide the panel. Listeners are attached in
 * Start, so edits only take effect after the component has started.
 */
using System;
using UnityEngine;

public class CharacterAnimationClipPropertiesEditWindow : MonoBehaviour
{



    public Motion Motion
    {
        get;
        private set;
    }

    [SerializeField]
    UnityEngine.UI.Text txt_offset;
    [SerializeField]
    UnityEngine.UI.Text txt_nextOffset;
    [SerializeField]
    UnityEngine.UI.Text txt_animationLength;
    [SerializeField]
    UnityEngine.UI.Text txt_animationName;
    [SerializeField]
    UnityEngine.UI.Text txt_startTime;
    [SerializeField]
    UnityEngine.UI.Text txt_endTime;

    [SerializeField]
    UnityEngine.UI.InputField offset;
    [SerializeField]
    UnityEngine.UI.InputField nextOffset;
    [SerializeField]
    UnityEngine.UI.InputField animationLength;
    [SerializeField]
    UnityEngine.UI.InputField animationName;
    [SerializeField]
    UnityEngine.UI.InputField startTime;
    [SerializeField]
    UnityEngine.UI.InputField endTime;
    [SerializeField]
    UnityEngine.UI.Button Close;
    [SerializeField]
    UnityEngine.UI.Button OK;
    /// <summary>
    /// Set by the edit handlers and cleared by RedrawPanel, so several edits made within one frame
    /// cause a single redraw.
    /// </summary>
    bool isDirty;

    private void Start()
    {
        offset.onEndEdit.AddListener(TryChangeOffset);
        nextOffset.onEndEdit.AddListener(TryChangeNextOffset);
        animationLength.onEndEdit.AddListener(TryChangeAnimationLength);
        startTime.onEndEdit.AddListener(ChangeAnimateStartTime);
        endTime.onEndEdit.AddListener(ChangeAnimateEndtime);
        Close.onClick.AddListener(ClosePanel);
        // OK hides the panel the same way Close does; edits reach the panel only through the
        // end-edit handlers above.
        OK.onClick.AddListener(ClosePanel);


    }

    private void TryChangeAnimationLength(string arg0)
    {
        TalbevikDebug.NotImplementedException();
    }

    private void Update()
    {
        if (isDirty)
            RedrawPanel();
    }

    private void RedrawPanel()
    {
        // Repeats the check in Update so that a direct call with nothing pending does nothing.
        if (!isDirty)
            return;

        // The flag is cleared before drawing, so an edit arriving after this point schedules
        // another redraw on a later frame.
        isDirty = false;

        Debug.LogError("刷新面板显示");
    }

    private void ChangeAnimateEndtime(string arg0)
    {
        SetPanelPropertiesDirty();
    }

    private void ChangeAnimateStartTime(string arg0)
    {
        SetPanelPropertiesDirty();
    }

    private void TryChangeNextOffset(string arg0)
    {
        SetPanelPropertiesDirty();
    }

    private void TryChangeOffset(string arg0)
    {
        SetPanelPropertiesDirty();
    }



    void NotifyTimelineRedraw()
    {
    }
    void ClosePanel()
    {
        // Update does not run while the object is inactive, so a pending dirty flag waits until
        // the panel is shown again.
        gameObject.SetActive(false);
    }

    void SetPanelPropertiesDirty()
    {
        isDirty = true;
    }
}
