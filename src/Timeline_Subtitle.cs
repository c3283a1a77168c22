/*
 * Runs the subtitle timeline track. It keeps a pool of clip views in step with the subtitles held
 * by SubtitlePlayer and shows only those that overlap the visible time window. Callers mark the
 * track dirty through SetDirty, from notifications, undo or redo, or Start, and the next Update
 * does one Refresh. That refresh works out which subtitles are visible, recycles views that are
 * now off-screen, draws the new ones and moves the add button. Subtitles are added from the
 * button, at the end of the track or before a given clip, and deletions record an undo step. The
 * nested timelinereference is registered as timeline 1 and passes pointer clicks to the hovered
 * clip view.
 */
using UnityEngine;
using UnityEngine.UI;
using static SRT;
using System;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using System.Collections.Generic;
using TalbevikCor.MVC.Core;
using TalbevikCor.Unity;
using Record = TalbevikCor.Unity.Record;
using UndoRedoCallback = TalbevikCor.Unity.UndoRedoCallback;
using static Vision.MovieDirector.Editor;
using System.Linq;

public class Timeline_Subtitle : MonoBehaviour, IMediator
{
    public static Timeline_Subtitle singleton { get; private set; }
    /// <summary>
    /// Creates the player on demand through GetInstance when no singleton exists yet, then returns
    /// whatever singleton is current.
    /// </summary>
    SubtitlePlayer player
    {
        get
        {
            if (!SubtitlePlayer.singleton)
            {
                SubtitlePlayer.GetInstance();
            }
            return SubtitlePlayer.singleton;
        }
    }

    public string mediatorName { get; set; } = "Timeline_Subtitle";

    [SerializeField]
    Button addButton;
    [Serializable]
    class DataStruct : UIPanelDataStruct<Timeline_SubtitleClip>
    {
        /// <summary>
        /// The predicate accepts every clip.
        /// </summary>
        protected override Func<Timeline_SubtitleClip, bool> checkInVisibleMethod
        {
            get
            {

                return (obj) => { return true; };
            }
        }
    }
    [SerializeField]
    DataStruct ds;
    List<Subtitle> NeedsToDraw = new List<Subtitle>();
    float button_positionOffSet = 2;
    bool isDirty;
    _Editor Editor;
    timelinereference timeline;

    internal void CreateSubtitleAtLast()
    {
        // Starts the new subtitle at the latest end time among all subtitles. Unity's Mathf.Max
        // returns 0 for an empty array, so an empty track starts at 0.
        float time = Mathf.Max(SubtitlePlayer.Srt.list.ConvertAll((item) => { return item.end; }).ToArray());
        player.TryAddSubtitleAt(time, "请输入字幕");
        Refresh();
    }

    subtitleHotkeyHandler hotkeyHandler;
    /// <summary>
    /// The order of these steps matters: the singleton is set, the template prefab is hidden, the
    /// mediator is registered, and the timeline component is wired and registered under ID 1.
    /// SetDirty then makes the first Update draw the track.
    /// </summary>
    private void Start()
    {
        hotkeyHandler = new subtitleHotkeyHandler(this);
        Editor = new _Editor(this);
        singleton = this;
        ds.prefab.gameObject.SetActive(false);
        Facade.instance.RegisterMediator(this);
        timeline = gameObject.AddComponent<timelinereference>();
        timeline.SetBackground(GetComponent<TimelineGUIBackground>());
        timeline.SetLockGraphic(transform.Find("Header").Find("Lock").GetComponent<MaskableGraphic>());
        timeline.SetTimelinereference(this);
        TimelineGUIManager.RegisterTimeline(1, timeline);

        addButton.onClick.AddListener(AddNewTimeClip);

        SetDirty();
        (addButton.transform as RectTransform).anchoredPosition = new Vector2(0, 0);
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    private void Update()
    {
        // Many SetDirty calls in one frame collapse into a single Refresh.
        if (isDirty)
        {
            isDirty = false;
            Refresh();
        }
    }

    internal void CreateSubtitleBefore(HiePropertties_SubtitleDrawerClip clip)
    {
        // Sorting by start time makes index - 1 the subtitle just before the clip. A first or
        // unknown clip (index 0 or -1) uses 0 as the previous end.
        SubtitlePlayer.Srt.list.Sort(SortSubtitleByTime);
        var srtList = SubtitlePlayer.Srt.list;
        int index = srtList.IndexOf(clip.reference);
        float lastEndTime = 0;
        if (index > 0)
        {
            lastEndTime = srtList[index - 1].end;
        }
        // Previous end 3.0 and clip start 5.0 give 1.99, which is capped at 1, so a subtitle is
        // created from 3.0 to 4.0. A previous end of 4.9 gives 0.09, which is 0.25 or less, so an
        // error is shown instead.
        float interval = clip.reference.start - 0.01f - lastEndTime;
        if (interval > 1)
        {
            interval = 1;
        }
        float end = lastEndTime + interval;
        if (interval > 0.25f)
        {
            SubtitlePlayer.singleton.Add(new Subtitle()
            {
                start = lastEndTime,
                end = end,
                content = "请输入字幕",
            });
        }
        else
        {
            SubtitleEditorWindow.Error("不能创建字幕对象,时间间隔不够");
        }
    }

    internal void SendClick(Subtitle lsatCross)
    {
        // Looks only among the views on screen, so a subtitle outside the visible window just
        // logs.
        var d = ds.alreadyDisplay.Find((srt) => { return srt.Clip == lsatCross; });
        if (d)
        {
            ContentEditor.SetEdit(d);
        }
        else
        {
            TalbevikDebug.LogEditor("Non An Drawn Clip");
        }
    }

    int SortSubtitleByTime(Subtitle x, Subtitle y)
    {
        return x.start.CompareTo(y.start);
    }

    internal void Delete(HiePropertties_SubtitleDrawerClip clip)
    {
        SubtitlePlayer.singleton.Delete(clip.reference);
    }

    private void AddNewTimeClip()
    {
        // Turns the button's current x position back into a time. DrawClip returns null for empty
        // content, so the click is only sent when a view exists.
        float time = Player.TimelineAnchorPositionToTime((addButton.transform as RectTransform).anchoredPosition.x);
        var indexObject = player.TryAddSubtitleAt(time, "请输入字幕");
        var pc = DrawClip(indexObject);
        pc?.SendButtonLeftClick();
    }

    internal void CreateNewSubtitleClicked()
    {
        AddNewTimeClip();
    }

    public void Refresh()
    {
        // If the player still cannot be obtained, the redraw, the editor window update and the
        // redraw notification are all skipped.
        if (!player)
        {
            return;
        }
        UpdateTimeline();
        SubtitleEditorWindow.SetDirty();
        SubtitlePlayer.OnReferenceTimelineRedraw();
    }

    internal void UpdateTimeline(Subtitle clip)
    {
        // Refreshes only the on-screen view bound to this subtitle; nothing happens if it is
        // off-screen.
        ds.alreadyDisplay.Find((item) =>
        {
            return item.ReferenceParagraph == clip;
        })?.Refresh();

    }

    public void UpdateTimeline()
    {
        // These steps must run in this order. The visible list has to exist before views are
        // matched, and matching removes subtitles that already have a view, so DrawWantsToDraw
        // only creates views that are missing.
        CalculateNeedToDrawClips();
        UpdateAlreadyDisplayedObject();
        DrawWantsToDraw();
        UpdateAddbuttonPosition();
    }

    void DrawWantsToDraw()
    {
        // Iterates over a snapshot of the list.
        var list = NeedsToDraw.ToArray();
        foreach (var item in list)
        {
            DrawClip(item);
        }
    }

    void UpdateAlreadyDisplayedObject()
    {
        // The predicate has a side effect. A view whose subtitle is still visible is taken off
        // NeedsToDraw and kept, while every other view is recycled and pushed back onto the free
        // pool. All remaining views are then refreshed.
        ds.alreadyDisplay.FindAll((item) =>
        {
            var clip = item.ReferenceParagraph;
            bool cross = NeedsToDraw.Contains(clip);
            if (cross)
            {
                NeedsToDraw.Remove(clip);
            }
            return !cross;
        }).ForEach((i) =>
        {
            i.Recycle();
            ds.alreadyDisplay.Remove(i);
            ds.freeToUse.Push(i);
        });

        ds.alreadyDisplay.ForEach((i) =>
        {
            i.Refresh();
        });
    }

    void CalculateNeedToDrawClips()
    {
        var list = player.GetParms();
        NeedsToDraw.Clear();

        // The visible window runs from -Offset, and its length is the screen width minus 130
        // pixels, converted to time. Screen width 1330, TimeScale 100, FixedRatio 1 and Offset -5
        // give the window 5 to 17.
        float start = (-Player.Offset);
        float width = Screen.width - 130;
        float fixedWidth = width / Player.TimeScale / Player.FixedRatio;
        float v = (0 + start);
        float end = fixedWidth + start;

        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            var sc = list[i];
            if (sc.Cross(v, end))
            {
                NeedsToDraw.Add(sc);
            }
        }
    }

    void UpdateAddbuttonPosition()
    {
        float min = 0;
        float max = (transform as RectTransform).rect.size.x;

        // Latest end 10, Offset -4 and Time2AnchoredPosition 50 give 302. The value is kept only
        // when it lies strictly inside the panel width, otherwise the button goes to 0.
        float addbuttonPositionX = (Mathf.Max(SubtitlePlayer.Srt.list.ConvertAll((item) => { return item.end; }).ToArray()) + Player.Offset) * Player.Time2AnchoredPosition + button_positionOffSet;
        if (addbuttonPositionX < max && addbuttonPositionX > min)
        {
            min = addbuttonPositionX;
        }
        (addButton.transform as RectTransform).anchoredPosition = new Vector2(min, 0);
    }

    internal void Delete(Timeline_SubtitleClip clip)
    {
        Subtitle srtClip = clip.ReferenceParagraph;
        // The subtitle is deleted between BeginRecord and EndRecord, so this delete belongs to the
        // recorded step. Redo deletes the captured subtitle again and undo re-adds it. Both mark
        // the track dirty so it redraws on the next Update, and the third callback clears the
        // record's target.
        RuntimeUndo.BeginRecord();
        UndoRedoCallback redo = (Record rec) =>
        {
            rec.Target = srtClip;
            player.Delete((Subtitle)rec.Target);
            SetDirty();
            return true;
        };
        UndoRedoCallback undo = (Record rec) =>
        {
            rec.Target = srtClip;
            player.Add((Subtitle)rec.Target);
            SetDirty();
            return true;
        };

        RuntimeUndo.CreateRecord(redo, undo, (@record) =>
        {
            @record.Target = null;
        });

        player.Delete(srtClip);
        RuntimeUndo.EndRecord();
        // The view is recycled and returned to the pool right away instead of waiting for the next
        // refresh.
        clip.Recycle();

        ds.alreadyDisplay.Remove(clip);
        ds.freeToUse.Push(clip);
    }

    bool eraseCallback(Record record, object oldRef, object newRef)
    {
        TalbevikDebug.NotImplementedException();
        return false;
    }
    void purgeCallback(Record record) { TalbevikDebug.NotImplementedException(); }
    bool undoCallback(Record record)
    {
        TalbevikDebug.NotImplementedException();
        return false;
    }

    bool redoCallBack(Record record)
    {
        TalbevikDebug.NotImplementedException();
        return false;
    }

    Timeline_SubtitleClip DrawClip(Subtitle clip)
    {
        // The timeline ID is set before the empty check, so even subtitles that are not drawn are
        // tagged with this track.
        clip.TimelineID = timeline.timelineID;
        if (string.IsNullOrEmpty(clip.content))
        {
            return default;
        }

        // Takes a view from the data struct, which supplies the pooled views, and puts it in the
        // displayed list before binding it.
        var pc = ds.GetT();
        ds.alreadyDisplay.Add(pc);

        pc.Prepare();
        pc.SetClip(clip);

        return pc;
    }

    bool crossRange(float start, float end, SrtParagraph p)
    {
        // Converts millisecond times to seconds and reports overlap only when the paragraph's
        // start or end lies strictly inside the range. For the range 2 to 4, a paragraph from 1000
        // to 5000 ms returns false.
        return (start < p.StartTime / 1000f && p.StartTime / 1000f < end) ||
          (start < p.EndTime / 1000f && p.EndTime / 1000f < end);
    }

    public void HandleNotification(Notification notification)
    {
        // Every subscribed notification is handled the same way: the track is marked dirty and a
        // forced refresh is broadcast.
        string name = notification.name;
        SetDirty();
        SendNotification("event-Force refresh time line");
    }

    public void SetDirty()
    {
        isDirty = true;
    }

    public string[] listNotificationInterests() => new string[]{
"TimeDetailChanged",
        "ChangeTimeDetail",
        "ChangeTimeRulerScale",
        "ChangeMaxTime",
        "TimelineOffsetChanged"
    };

    public void SendNotification(string name, object data = null)
    {
        Facade.instance.SendNotification(name, data);
    }

    public void Active(Timeline_SubtitleClip clip)
    {
        // Makes this track's editor the current one; the clip argument is not used.
        VisionEditor.Editor.SetEditor(this.Editor);
    }

    class timelinereference : TimeLineGUISample
    {
        Timeline_Subtitle manager;
        Timeline_SubtitleClip onPointerClickClip;
        protected override void Awake()
        {
            // Falls back to a TimelineGUIBackground on the same object when none was assigned
            // before Awake.
            if (!BackGround)
            {
                BackGround = GetComponent<TimelineGUIBackground>();
            }
            base.Awake();
        }
        public void SetTimelinereference(Timeline_Subtitle timeline_Subtitle)
        {
            // Uses the same ID that Start passes to RegisterTimeline.
            timelineID = 1;
            manager = timeline_Subtitle;
        }

        protected override void SetBackgroundGrey()
        {

        }
        protected override void SetBackgroundClear()
        {
        }
        public override void SendEveryClickMessage()
        {
            // Remembers the first hovered view for the single-click and double-click handlers that
            // follow. When nothing is hovered it stores null, and those handlers then do nothing.
            foreach (var d in manager.ds.alreadyDisplay)
            {
                if (d.State.isHovered)
                {
                    onPointerClickClip = d;
                    return;
                }
            }
            onPointerClickClip = null;
        }

        public override void SendSingleClickMessage()
        {
            onPointerClickClip?.OnPointerClick();
        }

        public override void SendDoubleClickMessage()
        {
            onPointerClickClip?.OnDoubleClick();
        }

        internal void SetLockGraphic(MaskableGraphic graphic)
        {
            setMaskGgraphic(graphic);
        }

        public override void RedrawContent(ClipRange clip)
        {

        }

        protected override ICollection<TimelineEditorable_Clip> getKnownClips()
        {
            // Returns a new empty list on every call.
            return new List<TimelineEditorable_Clip>();
        }

        internal override void Flush()
        {

        }




    }

    class _Editor : editorbase
    {
        private Timeline_Subtitle timeline_Subtitle;

        public _Editor(Timeline_Subtitle timeline_Subtitle)
        {
            this.timeline_Subtitle = timeline_Subtitle;
        }

        /// <summary>
        /// Copy, Delete and Paste all return false.
        /// </summary>
        public override bool Copy()
        {
            return false;
        }

        public override bool Delete()
        {
            return false;
        }

        public override bool Paste()
        {
            return false;
        }
    }

    class subtitleHotkeyHandler : IHotkeyHandler
    {
        Timeline_Subtitle timeline_Subtitle;
        public subtitleHotkeyHandler(Timeline_Subtitle timeline_Subtitle)
        {
            this.timeline_Subtitle = timeline_Subtitle;
        }
        /// <summary>
        /// Copy, Delete and Paste all return false.
        /// </summary>
        public bool Copy()
        {
            return false;
        }

        public bool Delete()
        {
            return false;
        }

        public bool Paste()
        {
            return false;
        }
    }
}
