/*
 * Timeline row for a single graphic. SetTarget links the graphic and the row both ways and then
 * redraws. Redraw copies the graphic's show and hide animations into the animation clip widget,
 * and edits made in that widget are written back through animateInfoChanged. Seeks, SetDirty and
 * SetVisible(true) all redraw. SetDirty also hides the row whenever its source is marked as
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vision;
using Vision.Assets;
using Vision.MovieDirector;
using Vision.RRRP;

public class Timeline_CanvasGraphic : TimeLineGUISample , IPlayableObject
{
    protected VisionGraphicBehaviour source;
    [SerializeField]private CanvasLayerAnimateInfoClip animInfo;
    [SerializeField]private InputField titleField;
    PopupTipsTextFollow tips;
    public VisionGraphicBehaviour Source { get => source; }
    // Start is called before the first frame update
    void Start()
    {
        // Requires titleField to carry a PopupTipsTextFollow component. The tooltip starts with
        // the current title text.
        tips = titleField.GetComponent<PopupTipsTextFollow>();
        titleField.onEndEdit.AddListener(submitTitle);
        tips.SetText(titleField.text);
        animInfo.onValueChanged.AddListener(animateInfoChanged);
    }

    private void submitTitle(string arg0)
    {
        // Only the tooltip and the log are updated here. The graphic's own name is left unchanged.
        tips.SetText(arg0);
        Debug.Log("Change item name to " + arg0);
    }

    internal void SetTarget(VisionGraphicBehaviour item)
    {
        // The back-reference lets the graphic reach this row.
        item.referenceTimeline = this;
        source = item;
        titleField.text = item.name;
        name = item.name;
        Redraw();
    }

    internal void Destroy()
    {
        Destroy(this.gameObject);
    }

    internal void SetDirty()
    {
        // Re-evaluates visibility on every call, so a row hidden by MakeInvisible shows again
        // unless its source is marked destroyed.
        gameObject.SetActive(source.MarkAsDestroyed ? false : true);
        Redraw();
    }

    internal void MakeInvisible()
    {
        gameObject.SetActive(false);
    }

    internal void SetVisible(bool visible)
    {
        if(visible)
        {
            SetDirty();
        }
        else
        {
            MakeInvisible();
        }
    }

    #region TimeLineGUISample
    public override void RedrawContent(ClipRange clip)
    {
        TalbevikDebug.NotImplementedException();
        
    }

    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        return null; 
    }
    #endregion

    #region 需要哪个加哪个
    internal override void Flush()
    {
        TalbevikDebug.NotImplementedException();
    }
    #endregion

    #region interface IPlayableObject
    public void Prepare() { }

    public void QuitPlay() { }

    public void Seek(float time)
    {
        Redraw();
    }
    #endregion
    protected virtual void Redraw()
    {
        // CheckReferenceClip runs before the show and hide animations are read from the source.
        Source.CheckReferenceClip();
        var canvasShown = Source.ShowGraphicAnim;
        var canvasHide = Source.HideGraphicAnim;
        animInfo.SetBegin(canvasShown);
        animInfo.SetExit(canvasHide);
    }
    private void animateInfoChanged()
    {
        float start, end;
        // Both arrays are read positionally: index 0 is the start or first length, and index 1 is
        // the end or second length.
        float[] start_end = animInfo.GetStartEnd();
        start = start_end[0];
        end = start_end[1];
        float startLen, endLen;
        float[] ab_len = animInfo.GetABLength();
        startLen = ab_len[0];
        endLen = ab_len[1];
        Source.UpdateAnimateInfo(start, end, startLen, endLen);
    }
}
