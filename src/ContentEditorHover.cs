/*
 * Tracks which timeline clip is hovered and moves one shared image instance onto that clip,
 * enabling L and R according to the clip's CanResize. While the active clip is dragging, hover
 * changes are only recorded, and FixedUpdate applies the latest one once the drag ends. Editor
 * points to the live instance from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
public class ContentEditorHover : MonoBehaviour
{
    /// <summary>
    /// Reference
    /// </summary>

    internal static ContentEditorHover Editor;
    Timeline_Clip lastActived;
    /// <summary>
    /// Latest clip that was hovered during a drag, held until the drag ends.
    /// </summary>
    Timeline_Clip latestMarkAsActived;
    public TimelineEditorable_Clip LastActived => lastActived as TimelineEditorable_Clip;
    [SerializeField]
    ContentEditorHoverGUI L, R;

    void Awake() => Editor = this;
    void OnDestroy() => Editor = null;

    void FixedUpdate()
    {
        processing();
    }

    void processing()
    {
        if (latestMarkAsActived)
        {

            if (!lastActived || !lastActived.State.isDraging)
            {
                lastActived = latestMarkAsActived;
                // The clip converts to true through Unity's object check, so the image moves onto
                // it; L and R keep their current state.
                TryUpdateGraphicState(lastActived, lastActived.transform);
                latestMarkAsActived = null;
            }
        }
    }

    internal void UpdateState(
        Timeline_Clip clip,
        bool hovered,
        GraphicStateBase state)
    {

        // During a drag the display is left unchanged and only the newest hovered clip is kept.
        if (lastActived && lastActived.State.isDraging)
        {
            latestMarkAsActived = clip;
            return;
        }
        TryUpdateGraphicState(hovered, clip.transform);
        if (hovered)
        {
            lastActived = clip;
            if (clip is TimelineEditorable_Clip)
            {
                var e = (TimelineEditorable_Clip)clip;
                (L).gameObject.SetActive(e.CanResize);
                (R).gameObject.SetActive(e.CanResize);
            }
            else
            {
                (L).gameObject.SetActive(true);
                (R).gameObject.SetActive(true);
            }
            latestMarkAsActived = null;
        }
    }

    static void TryUpdateGraphicState(bool state, Transform targetTransform)
    {
        if (Info.currentDragGameobject)
        {
            // While anything is dragged, the image can only be shown on the dragged object itself.
            state &= Info.IsCurrentDrag(targetTransform.gameObject);
        }
        var single_image = SingleInstanceSpriteHolder.Singleton.GetInstance("editorableclip");
        if (single_image != null)
        {
            if (!state)
            {
                // Hides the image only if it sits under this target, so leaving one clip never
                // hides the image shown on another.
                if (single_image.transform.parent == targetTransform)
                {
                    single_image.gameObject.SetActive(false);
                }
            }
            else
            {
                if (state)
                {
                    single_image.transform.SetParent(targetTransform);
                    single_image.gameObject.SetActive(true);
                    // Zero offsets make the image's edges match its anchors in the new parent.
                    single_image.rectTransform.offsetMax = single_image.rectTransform.offsetMin = Vector2.zero;
                }
            }
        }
    }

    internal void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
