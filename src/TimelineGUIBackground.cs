/*
 * Colors a background Graphic by timeline status, where not interactable takes priority over
 * selected. Start applies the first color. SetSelected and SetInteractable recolor only when their
 * flag actually changes. After the public fields are set directly, SetDirty recolors at most once
 * per frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TimelineGUIBackground : UIBehaviour
{
    [SerializeField]
    private Graphic background;


    /// <summary>
    /// onStatusChanged reads indexes 0 to 2, so the array needs at least three entries.
    /// </summary>
    [SerializeField, Tooltip("None = 0, Selected = 1, notInteractable = 2")]
    private Color[] backgroundColors = new Color[]{
        new Color{ a = 1, r = 1, g = 1, b = 1 },
        new Color{ a = 1, r = 0.949f,g= 0.949f,b= 0.949f },
        new Color{ a = 1, r = 0.9372f,g= 0.9411f,b= 0.949f }
    };


    public bool Interactable = true;


    public bool Selected;

    /// <summary>
    /// Holds the frame of the last SetDirty recolor, so a second call in the same frame is ignored.
    /// </summary>
    private int callFrame;
    protected override void Start()
    {
        onStatusChanged();
    }

    public void SetDirty()
    {
        if (Time.frameCount == callFrame)
        {
            return;
        }
        callFrame = Time.frameCount;

        onStatusChanged();
    }


    /// <summary>
    /// Interactable is checked first, so a selected but disabled row reports NotInteractable.
    /// </summary>
    public TimelineStatus Status
    {
        get
        {
            if (!Interactable)
            {
                return TimelineStatus.NotInteractable;
            }

            if (Selected)
            {
                return TimelineStatus.Selected;
            }

            return TimelineStatus.None;
        }
    }
    private void onStatusChanged()
    {
        switch (Status)
        {
            case TimelineStatus.NotInteractable:
                background.color = backgroundColors[2];
                break;
            // The Status getter never returns Interactable, so this branch leaves the current
            // color unchanged.
            case TimelineStatus.Interactable:
                break;
            case TimelineStatus.None:
                background.color = backgroundColors[0];
                break;
            case TimelineStatus.Selected:
                background.color = backgroundColors[1];
                break;
            default:
                break;
        }
    }


    internal void SetSelected(bool state)
    {
        if (Selected != state)
        {
            Selected = state;
            onStatusChanged();
        }
    }

    internal void SetInteractable(bool state)
    {
        if (Interactable != state)
        {
            Interactable = state;
            onStatusChanged();
        }
    }
}
