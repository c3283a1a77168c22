/*
 * Provides the layout record for a canvas graphic and the base behaviour that every
 * timeline-driven graphic on the editor canvas shares. VisionGraphicData copies RectTransform
 * layout to and from a clip: AsignWith reads it and AsignTo writes it back. The behaviour keeps a
 * referenceClip and builds five timed animation segments from the clip's start and end the first
 * time CheckAnimates runs. UpdateAnimateInfo later rewrites the times of those segments. Drag
 * events go to CanvasLayerEditor and then call MarkGraphicDataChanged. Raycast tests the child
 * Graphics so that the editor can pick this behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Layout snapshot of a RectTransform. Anchors, offsets, size and position are all kept, and the
/// offsets overlap with sizeDelta and anchoredPosition.
/// </summary>
[Serializable]
public sealed class VisionGraphicData
{
    public Vector2 Position;
    public Vector2 Size = new Vector2(100, 100);
    public Vector2 Pivot = new Vector2(0.5f, 0.5f);
    public float Angle;
    public Vector2 AnchorMax = new Vector2(0.5f, 0.5f);
    public Vector2 AnchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 OffsetMax = new Vector2(0.5f, 0.5f);
    public Vector2 OffsetMin = new Vector2(0.5f, 0.5f);

    public string Name;

    public VisionGraphicData()
    {
    }

    /// <summary>
    /// Same result as CreateFrom: a fresh record filled from the given rect.
    /// </summary>
    public VisionGraphicData(RectTransform rect) : this()
    {
        AsignWith(rect);
    }

    /// <summary>
    /// Reads every layout value from the rect, with the z Euler angle as the only rotation. Null
    /// rect throws.
    /// </summary>
    public void AsignWith(RectTransform rect)
    {
        Pivot = rect.pivot;
        Angle = rect.localEulerAngles.z;

        Position = rect.anchoredPosition;
        Size = rect.sizeDelta;

        AnchorMax = rect.anchorMax;
        AnchorMin = rect.anchorMin;

        OffsetMax = rect.offsetMax;
        OffsetMin = rect.offsetMin;
    }

    /// <summary>
    /// Anchors are set before offsets, and sizeDelta and anchoredPosition are set last. Setting
    /// offsets in Unity also moves size and position, so the stored Size and Position decide the
    /// final rect.
    /// </summary>
    public void AsignTo(RectTransform rect)
    {
        rect.pivot = Pivot;
        rect.localEulerAngles = new Vector3(0, 0, Angle);
        rect.anchorMax = AnchorMax;
        rect.anchorMin = AnchorMin;

        rect.offsetMax = OffsetMax;
        rect.offsetMin = OffsetMin;

        rect.sizeDelta = Size;
        rect.anchoredPosition = Position;
    }

    internal static VisionGraphicData CreateFrom(RectTransform rect)
    {
        var data = new VisionGraphicData();
        data.AsignWith(rect);
        return data;
    }
}

public class VisionGraphicBehaviour : RectMonoBehaviour, IPlayableObject, IPointerEnterHandler, IPointerExitHandler, IPropertiesProvider, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
{
    /// <summary>
    /// Timeline row for this graphic. SetMarkAsDestroyed needs it set.
    /// </summary>
    internal Timeline_CanvasGraphic referenceTimeline;
    protected icanim_KeepInVisible anim_standby;
    protected icanim_InstanceShow anim_show;
    protected icanim_KeepVisible anim_keepVisible;
    protected icanim_InstanceHide anim_hide;
    protected icanim_KeepInVisible anim_standby2;

    private bool markAsDestroyed;

    public bool MarkAsDestroyed
    {
        get { return markAsDestroyed; }
        set { SetMarkAsDestroyed(value); }
    }

    public bool locked { get; set; }
    /// <summary>
    /// Null while no clip is assigned.
    /// </summary>
    public string GUID { get => referenceClip?.GUID; }
    public GraphicClip referenceClip { get; protected set; }

    /// <summary>
    /// False also when an ancestor is inactive, because it uses activeInHierarchy.
    /// </summary>
    public virtual bool Visible { get => gameObject.activeInHierarchy; }

    public ICanvasAnimate ShowGraphicAnim { get => anim_show; }
    public ICanvasAnimate HideGraphicAnim { get => anim_hide; }

    #region basic
    public virtual void Prepare()
    {
    }

    public virtual void QuitPlay()
    {
    }

    public virtual void Seek(float time)
    {
    }

    /// <summary>
    /// Pushes the clip's layout onto Rect. It needs referenceClip to be set.
    /// </summary>
    protected void SyncPositionDataFromClip()
    {
        referenceClip.data.AsignTo(Rect);
    }

    public virtual void UpdateSaveData()
    {
        referenceClip.data.AsignWith(Rect);
    }

    protected virtual void HideGraphic()
    {
        gameObject.SetActive(false);
    }

    protected virtual void ShowGraphic()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnDoubleClicked()
    {
        Debug.Log(name + " was double clicked.");
    }

    internal virtual void CheckReferenceClip()
    {
        CheckAnimates();
    }

    public virtual void Delete()
    {
        GraphicSystemManager.Delete(this);
    }
    #endregion
    /// <summary>
    /// Any exception raised while asking the editor counts as not selected.
    /// </summary>
    public bool isSelected
    {
        get
        {
            try
            {
                return CanvasLayerEditor.Instance.isBehaviourSelected(this);
            }
            catch
            {
                return false;
            }
        }
    }

    #region mouse events
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Hides the graphic and its timeline row when marked destroyed and shows both again when
    /// unmarked. The flag is stored between the two calls.
    /// </summary>
    public void SetMarkAsDestroyed(bool isDestroyed)
    {
        SetVisible(!isDestroyed);
        this.markAsDestroyed = isDestroyed;
        referenceTimeline.SetVisible(!isDestroyed);
    }

    internal void SetVisible(bool visible = true)
    {
        if (visible) ShowGraphic();
        else HideGraphic();
    }

    #endregion
    #region implements
    /// <summary>
    /// Example: start 2, end 10, duration1 0.5, duration2 1 gives standby 0+2, show 2+0.5,
    /// keepVisible 2.5+6.5, hide 9+1 and standby2 10+65535. If duration1+duration2 exceeds
    /// end-start, the keepVisible length comes out negative.
    /// </summary>
    internal void UpdateAnimateInfo(float start, float end, float duration1, float duration2)
    {
        referenceClip.start = start;
        referenceClip.end = end;
        // Builds the segments from the new start and end if none exist, before their times are
        // overwritten.
        CheckAnimates();

        anim_standby.StartTime = 0;
        anim_standby.Length = start;

        anim_show.StartTime = start;
        anim_show.Length = duration1;

        anim_keepVisible.StartTime = start + duration1;
        anim_keepVisible.Length = end - duration2 - anim_keepVisible.StartTime;

        anim_hide.StartTime = end - duration2;
        anim_hide.Length = duration2;

        anim_standby2.StartTime = end;
        anim_standby2.Length = ushort.MaxValue;
    }

    /// <summary>
    /// Filled once by CheckAnimates, in play order: standby, show, keepVisible, hide, standby2.
    /// </summary>
    List<ICanvasAnimate> animates = new List<ICanvasAnimate>();

    internal List<ICanvasAnimate> GetAnimatesFullList()
    {
        CheckAnimates();
        return animates;
    }

    /// <summary>
    /// Runs only while the list is empty, so later changes to the clip's start or end reach the
    /// segments only through UpdateAnimateInfo.
    /// </summary>
    protected virtual void CheckAnimates()
    {
        if (animates.Count == 0)
        {
            var start = referenceClip.start;
            var end = referenceClip.end;
            var allDuration = end - start;
            // Used only for the warning: a third of the clip span is compared with the fixed 0.2 s
            // show and hide time. For example, start 1 and end 1.3 gives 0.1, which is below 0.2,
            // so it warns.
            var duration2 = allDuration / 3;
            var countAnimateDuration = 0.2f;
            if (countAnimateDuration > duration2)
            {
                TalbevikDebug.LogWarning("前后两个动画可能完整占据动画存在时长");
            }


            var timeOfStandBy1 = 0;
            var timeOfShowGraphicAnim = start;
            var timeOfKeepVisible = start + countAnimateDuration;
            var timeOfHideGraphicAnim = end - countAnimateDuration;
            var time_standby2 = end;
            // The trailing standby runs until 65535.
            var timeTotal = ushort.MaxValue;


            anim_standby = new icanim_KeepInVisible(GUID, timeOfStandBy1, timeOfShowGraphicAnim);
            anim_show = new icanim_InstanceShow(GUID, timeOfShowGraphicAnim);
            anim_keepVisible = new icanim_KeepVisible(GUID, timeOfKeepVisible, timeOfHideGraphicAnim);
            anim_hide = new icanim_InstanceHide(GUID, timeOfHideGraphicAnim, time_standby2);
            anim_standby2 = new icanim_KeepInVisible(GUID, time_standby2, timeTotal);

            animates.Add(anim_standby);
            animates.Add(anim_show);
            animates.Add(anim_keepVisible);
            animates.Add(anim_hide);
            animates.Add(anim_standby2);

            TalbevikDebug.LogEditor(name + "<color=gren> regenerate animations</color>", TalbevikDebugLogType.Normal_5);
        }
    }

    protected virtual Graphic[] GetGraphics()
    {
        return GetComponentsInChildren<Graphic>();
    }

    /// <summary>
    /// return if raycast pixels matched any graphic belongs to this behaviour
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="eventCamera"></param>
    /// <returns></returns>
    public virtual bool Raycast(Vector2 sp, Camera eventCamera)
    {
        // Uses the cheap rectangle test before Graphic.Raycast. It returns true on the first hit
        // and false when there are no graphics or nothing is hit.
        var gps = GetGraphics();
        foreach (var gic in gps)
        {
            //ignore masks object disabled
            if (gic.depth == -1) continue;
            if (gic.raycastTarget && RectTransformUtility.RectangleContainsScreenPoint(gic.rectTransform, sp, eventCamera))
            {
                if (gic.Raycast(sp, eventCamera))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    public ICanvasLayer Parent => parent;
    protected ICanvasLayer parent;

    /// <summary>
    /// 这个字符串的值将被用来区分不同的面板数据的持有者，该字符串只要保持一致即可
    /// </summary>
    public virtual string PannelIdentity => "(" + this.name + ")" + this.ToString();
    IProperty base2D;

    /// <summary>
    /// base2D is created once and reused, while the array is new on each call. Subclasses add their
    /// own entries after it.
    /// </summary>
    public virtual IProperty[] GetProperties()
    {
        if (base2D == null)
        {
            base2D = new GaldaNix_2DBase(this);
        }
        return new IProperty[] { base2D };
    }

    public void OnPropertiesPanelActive()
    {
    }

    public void OnPropertiesPanelDeactive()
    {
    }

    /// <summary>
    /// Stores the layer, then registers with it. A null layer throws.
    /// </summary>
    internal void SetParent(ICanvasLayer activeCanvas)
    {
        parent = activeCanvas;
        activeCanvas.AddChild(this);
    }

    public virtual void MarkGraphicDataChanged()
    {
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Records a deadline half a second after the press.
        clickTestTime = Time.time + 0.5f;
    }
    float clickTestTime;

    /// <summary>
    /// Each drag step goes to the editor first and then marks the data as changed.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        CanvasLayerEditor.OnBeginDrag(this, eventData);
        MarkGraphicDataChanged();
    }

    public void OnDrag(PointerEventData eventData)
    {
        CanvasLayerEditor.OnDrag(this, eventData);
        MarkGraphicDataChanged();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CanvasLayerEditor.OnEndDrag(this, eventData);
        MarkGraphicDataChanged();
    }

    public virtual void OnSelect()
    {
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(this);
    }
}
