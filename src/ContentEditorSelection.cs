/*
 * Holds at most one selected clip. Selecting raises OnItemDeselect for the previous clip, then
 * OnItemSelect for the new one.
 */
using UnityEngine.Events;

public class EditorableClipChangeEvent : UnityEvent<TimelineEditorable_Clip>
{

}


/// <summary>
/// The core of Selection in edit UI. include delegates/status/events
/// </summary>
public class ContentEditorSelection
{
    public EditorableClipChangeEvent OnItemSelect = new EditorableClipChangeEvent(), OnItemDeselect = new EditorableClipChangeEvent();
    TimelineEditorable_Clip m_CurrentEdit;

    /// <summary>
    /// A selected item whose Clip is null counts as not selected, so clearing it raises no deselect
    /// event.
    /// </summary>
    public bool isSelected => CurrentActiveClip != null;
    public ClipRange CurrentActiveClip => m_CurrentEdit?.Clip;

    public TimelineEditorable_Clip CurrentActive => m_CurrentEdit;

    public void SetSelect(TimelineEditorable_Clip clip)
    {
        // Clearing first makes the deselect event for the old clip fire before the select event.
        // Passing null still raises OnItemSelect with null.
        ClearSelect();
        m_CurrentEdit = clip;
        OnItemSelect?.Invoke(clip);
    }

    public void ClearSelect()
    {
        if (isSelected)
        {
            OnItemDeselect?.Invoke(CurrentActive);
        }

        m_CurrentEdit = null;
    }




}
