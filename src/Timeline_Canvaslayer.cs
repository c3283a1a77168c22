/*
 * Timeline row for a canvas layer that also manages one child Timeline_CanvasGraphic row per
 * graphic on the layer, kept in maps. SetFocusEdit brings the children up to date: it creates
 * missing rows, destroys rows whose graphic has left the layer, orders rows by the graphics'
 * sibling order, then refreshes or hides them. SetDirty defers a rebuild to the next Update. As a
 * mediator, the row redraws whenever the ruler scale or timeline offset notifications arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vision;
using Vision.MovieDirector;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;


public class Timeline_Canvaslayer : TimeLineGUISample,IMediator
{
    ICanvasLayer Source;

    /// <summary>
    /// Replaced by an empty dictionary in SetActive, so SetActive must run before anything that
    /// reads maps.
    /// </summary>
    protected Dictionary<VisionGraphicBehaviour, Timeline_CanvasGraphic> maps;
    [SerializeField]private CanvasLayerAnimateInfoClip animInfo;

    private bool isDirty;
    /// <summary>
    /// When false, forceChildTimelineRedraw hides every child row after refreshing it.
    /// </summary>
    private bool ShallVisibleChildTimeline = false;

    void Start()
    {
        Vision.MovieDirector.Notification.instance.RegisterMediator(this);
        animInfo.onValueChanged.AddListener(onAnimateGraphicWasFinishedEdit);
    }
    private void Update()
    {
        // Keeps Interactable the opposite of Locked, assigning it only when the two are out of
        // step.
        if(Source.Component.Locked==this.Interactable)
            Interactable = !Source.Component.Locked;
        // Any number of SetDirty calls within a frame collapse into one rebuild here.
        if(isDirty)
        {
            ClearDirty();
        }
    }
    private void OnDestroy()
    {
        // The mediator is unregistered only when the source component is marked destroyed.
        if(Source?.Component && Source.Component.MarkAsDestroyed)
        {
            Vision.MovieDirector.Notification.instance.RemoveMediator(mediatorName);
        }
    }

    public void Redraw()
    {
        UpdateShowAnimateInfo();
        UpdateHideAnimateInfo();
        forceChildTimelineRedraw();
    }

    private void UpdateHideAnimateInfo()
    {
        var canvasHide = Source.CanvasHide;
        var canvasShown = Source.CanvasShown;
        // Both the show and the hide animations are pushed to the widget from here.
        animInfo.SetBegin(canvasShown);
        animInfo.SetExit(canvasHide);
    }

    private void UpdateShowAnimateInfo()
    {
    }

    internal void SetActive(ICanvasLayer canvas)
    {
        maps = new Dictionary<VisionGraphicBehaviour, Timeline_CanvasGraphic>();
        this.gameObject.SetActive(true);
        Source = canvas;
        Redraw();
    }

    internal bool IsSourceRefence(ICanvasLayer canvas)
    {
        return (Source == canvas) ;
    }

    internal void SetFocusEdit(bool visible)
    {
        this.gameObject.SetActive(true);
        ShallVisibleChildTimeline = visible;
        // Order matters. New rows are created before stale ones are removed, sibling order is set
        // once the row set is final, and the refresh then covers every surviving row.
        RedrawUndrawnTimelines();
        ClearNotNeedToDrawItems();
        UpdateHierarchyInfo();
        forceChildTimelineRedraw();
    }

    private void forceChildTimelineRedraw()
    {
        UpdataChildStates();
        if (ShallVisibleChildTimeline == false)
            HideAllChildTimeline();
    }

    private void HideAllChildTimeline()
    {
        foreach (var item in maps.Values)
        {
            item.MakeInvisible();
        }
    }

    private void UpdataChildStates()
    {
        foreach (var item in maps.Values)
        {
            item.SetDirty();
        }
    }

    private void onAnimateGraphicWasFinishedEdit()
    {
        float start, end;
        float[] start_end = animInfo.GetStartEnd();
        start = start_end[0];
        end = start_end[1];
        float startLen, endLen;
        float[] ab_len = animInfo.GetABLength();
        startLen = ab_len[0];
        endLen = ab_len[1];
        Source.UpdateAnimateInfo(start, end, startLen, endLen);
    }

    private void UpdateHierarchyInfo()
    {
        List<Timeline_CanvasGraphic> graphics = new List<Timeline_CanvasGraphic>(maps.Values);
        graphics.Sort(SortTimelineByHierarchyIndex);
        foreach (var item in graphics)
        {
            // Moving rows to last in ascending order makes them follow the graphics' order. For
            // example, sources at indices 3, 1 and 2 end up ordered 1, 2, 3.
            item.transform.SetAsLastSibling();
        }
    }


    

    private void ClearDirty()
    {
        // New rows are created first so that Redraw's child refresh includes them. Stale rows are
        // not removed on this path.
        this.RedrawUndrawnTimelines();
        this.Redraw();
        isDirty = false;
    }

    private int SortTimelineByHierarchyIndex(Timeline_CanvasGraphic x, Timeline_CanvasGraphic y)
    {
        return x.Source.transform.GetSiblingIndex().CompareTo(y.Source.transform.GetSiblingIndex());
    }

    private void ClearNotNeedToDrawItems()
    {
        List<VisionGraphicBehaviour>  source = Source.GetGraphics();
        List<VisionGraphicBehaviour> deprecated = new List<VisionGraphicBehaviour>();


        // Keys are collected first and removed afterwards, because removing from a Dictionary
        // while enumerating it throws.
        foreach (var item in maps)
        {
            if (source.Contains(item.Key) == false)
            {
                deprecated.Add(item.Key);
            }
        }
        foreach (var item in deprecated)
        {
            var timeline = maps[item];
            maps.Remove(item);
            timeline.Destroy();
        }
    }

    private void RedrawUndrawnTimelines()
    {
        
        List<VisionGraphicBehaviour> source= Source.GetGraphics();
        List<VisionGraphicBehaviour> alreadyDrew = new List<VisionGraphicBehaviour>(maps.Keys);
        
        foreach (var item in source.FindAll(a => alreadyDrew.Contains(a)==false))
        {
           
                // The prefab is chosen by the graphic's runtime full type name. The row is placed
                // under this row's parent, making it a sibling.
                var timeline = GameObject.Instantiate(TimelineCanvaslayerManager.GetTimelinePrefab(item.GetType().FullName),transform.parent);
                timeline.SetTarget(item);
                timeline.gameObject.SetActive(true);
                maps.Add(item, timeline);
            
        }

    }


    internal void SetDirty()
    {
        isDirty = true;
    }

    public string mediatorName
    {
        get
        {
           // The name is derived from the source guid, so a source must be set before registering
           // or removing the mediator. Assignments are ignored with a warning.
           return "timeline_canvaslayer_" + Source.guid;
        }
        set
        {
            Debug.LogWarning("Should not set this name");
        }
    }
    #region IMediator realization
    public void HandleNotification(TalbevikCor.MVC.Patterns.Notification notification)
    {
         // Every notification of interest triggers a full redraw, whatever its content.
         Redraw(); 
    }

    public string[] listNotificationInterests()
    {
        return new string[] {

            "ChangeTimeRulerScale",
            "TimelineOffsetChanged"
        };
    }
    #endregion
    #region TimeLineGUISample
    public override void RedrawContent(ClipRange clip)
    {
    }

    public void SendNotification(string name, object data)
    {
        
    }

    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        return new List<TimelineEditorable_Clip>();
    }
    #endregion

    #region 需要哪个加哪个
    internal override void Flush()
    {
        Debug.LogError("Save timeline canvaslayer. ");
    }
    #endregion

    internal void SetMarkAsDestroyed(bool destroyed)
    {
        gameObject.SetActive(destroyed ?false:true);
    }
}
