/*
 * Abstract base for one timeline row in the GUI. A single Interactable flag drives everything:
 * setting it, and Awake, push the value to the optional background, toggle the row's CanvasGroup
 * raycasting and interaction, recolor the lock graphic, show or hide the grey mask, and set
 * Interactable on every clip the subclass reports. Subclasses supply their clips, flushing and
 * redrawing, and may override the enable, disable and background hooks. Click messages from
 * outside go to the first clip reporting hover.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class TimeLineGUISample : MonoBehaviour
{
    [SerializeField]
    private bool m_Interactable = true;
    /// <summary>
    /// Key under which the manager stores this row; assigned by whoever creates it.
    /// </summary>
    public int timelineID;

    [SerializeField]
    [Tooltip("lock colors for lock or unlock.")]
    private Color[] colors = new Color[]{
        new Color { r = 0.5882f, g = 0.5882f, b = 0.5882f, a = 1},
        new Color { r = 0f, g = 0.45f, b = 0.95f, a = 1}
    };
    [SerializeField]
    private Graphic lockGraphic, greyMask;
    [SerializeField]
    [Tooltip("container")]
    private CanvasGroup timelineGroup;

    [SerializeField]
    protected TimelineGUIBackground BackGround;

    /// <summary>
    /// Setting the same value again still reruns the whole refresh.
    /// </summary>
    public bool Interactable { get => m_Interactable; set
        {
            this.m_Interactable = value;
            onChildItemInteractableChanged();
        }
    }

    protected virtual void Awake()
    {
        onChildItemInteractableChanged();
    }

    /// <summary>
    /// Stores the reference only; SetInteractable is not called on it until Interactable is next
    /// set.
    /// </summary>
    internal void SetBackground(TimelineGUIBackground bg)
    {
        this.BackGround = bg;
    }

    private void onChildItemInteractableChanged()
    {
        // Unity's null check; a missing or destroyed background is skipped.
        if (BackGround)
        {
            BackGround.SetInteractable(m_Interactable);
        }
        if (m_Interactable)
        {
            enableInteractable();
            return;
        }
        disableInteractable();
    }

    protected virtual void setMaskGgraphic(MaskableGraphic graphic)
    {
        lockGraphic = graphic;
    }

    protected virtual void enableInteractable()
    {
        if (!timelineGroup)
        {
            // The CanvasGroup is fetched lazily on first use and cached in the field.
            timelineGroup = VisionHelper.RawComponent<CanvasGroup>(this);
        }
        // Both flags move together, so a locked row neither receives clicks nor lets its controls
        // react.
        timelineGroup.blocksRaycasts = timelineGroup.interactable = true;
        if (lockGraphic)
        {
            lockGraphic.color = colors[0];
        }
        SetGreyMask(false);
        SetBackgroundClear();
    }

    protected virtual void disableInteractable()
    {
        if (!timelineGroup)
        {
            timelineGroup = VisionHelper.RawComponent<CanvasGroup>(this);
        }
        timelineGroup.blocksRaycasts = timelineGroup.interactable = false;
        if (lockGraphic)
        {
            lockGraphic.color = colors[1];
        }
        SetGreyMask(true);
        SetBackgroundGrey();
    }



    /// <summary>
    /// v true shows greyMask and disables the clips.
    /// </summary>
    private void SetGreyMask(bool v)
    {
        if (greyMask)
        {
            greyMask.enabled = v;
        }

        // A null collection is allowed and just skips the clip loop.
        var clips = getKnownClips();
        if (clips != null)
        {
            foreach (var clip in clips)
            {
                clip.Interactable = !v;
            }
        }
    }

    protected abstract ICollection<TimelineEditorable_Clip> getKnownClips();

    internal abstract void Flush();


    protected virtual void SetBackgroundClear()
    {

    }

    protected virtual void SetBackgroundGrey()
    {

    }

    public abstract void RedrawContent(ClipRange clip);

    public virtual void SendDoubleClickMessage()
    {
        GetFirstHoveredClip()?.OnDoubleClick();
    }

    public virtual void SendSingleClickMessage()
    {
        GetFirstHoveredClip()?.OnPointerClick();
    }

    /// <summary>
    /// Empty hook called for every click; subclasses override it.
    /// </summary>
    public virtual void SendEveryClickMessage()
    {

    }


    private TimelineEditorable_Clip GetFirstHoveredClip()
    {
        var clips = getKnownClips();
        if (clips != null)
        {
            // First clip, in the collection's own order, whose State.isHovered is true; null when
            // none is hovered.
            return clips.Where(clip => clip.State.isHovered).FirstOrDefault();
        }
        return null;
    }
}
