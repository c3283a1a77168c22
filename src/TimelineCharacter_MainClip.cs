
/*
 * Draws a main-track timeline clip that shows a text label and a fixed light-blue tint. Click,
 * delete and hover handling are turned off. Drag events reach the base clip only while the static
 * candragAsChildSelected flag is set and the editor reports an active selection. Its Clip property
 * returns null, so the range is given only through SetClipRange.
 */
using UnityEngine.EventSystems;

using Vision.MovieDirector;
using UnityEngine.UI;

using UnityEngine;

/// <summary>
/// 
/// 轴组件|主连接|动作
/// 
/// </summary>
public class TimelineCharacter_MainClip : TimelineCharacter_Clip {
    /// <summary>
    /// Static, so one flag gates dragging for every main clip at once.
    /// </summary>
    public static bool candragAsChildSelected = false;

    [SerializeField]Text txt;
    public override ClipRange Clip {
        get {
            return null;
        }
    }
    protected override void OnEnable()
    {
        SetColor(new Color(0.7125f, 0.7198f, 0.95f));
    }
    internal void SetClipRange(ClipRange range,string _txt) {
        // Renames the GameObject from its current sibling index, so the name changes if the clip
        // is reordered before the next call.
        base.name = string.Format("_main_resp {0}", base.transform.GetSiblingIndex());

        SetClip(range);
        txt.text = _txt;

        
    }

    protected override void onClick() {
    }
    public override void Delete()
    {
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The same two conditions guard begin, drag and end alike, so a drag is either forwarded
        // whole or not at all.
        if (candragAsChildSelected && ContentEditor.Singleton.Selection.isSelected) {
            base.OnBeginDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (candragAsChildSelected && ContentEditor.Singleton.Selection.isSelected) {
            base.OnDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (candragAsChildSelected && ContentEditor.Singleton.Selection.isSelected) {
            base.OnEndDrag(eventData);
        }
    }
}
