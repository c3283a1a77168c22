/*
 * Builds the timeline rows for one character: motion clips that stand for animation segments, a
 * transforms row that lists movement paths from the controller's TransCtrl list, and a transform
 * clip that draws one path with a pooled flag per key. A new path starts in OpenPathEditor with a
 * single key and is added to that shared list before the path editor opens. FinishCreatePath then
 * fits it into the free gap between its neighbours, redraws, and later selects the new clip and
 * previews the path. UpdateAlreadyDisplayDelta sorts the list and gives each displayed clip the
 * gap it may occupy, and ClampTime recomputes this through the parent before clamping.
 */
using TalbevikCor.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.Assets;
using static TimelineEditorable_Clip;
using PathEditorStatic = Editor3D_RolePath;

/// <summary>
/// 用于表示角色动作的单位. 
/// </summary>
public class TimelineCharacter_MotionsClip : TimelineCharacter_Clip<CharacterMotion>
{
    private struct IHistoryData
    {
        public Vector2 anchorPosition;
        public Vector2 sizeDelta;
    }

    private IHistoryData m_historyData;
    /// <summary>
    /// Assigning through this property, unlike writing m_historyData directly, also runs
    /// OnHistoryUndoRedoChanged.
    /// </summary>
    private IHistoryData historyData
    {
        get { return m_historyData; }
        set { m_historyData = value; OnHistoryUndoRedoChanged(); }
    }

    protected override void Start()
    {
        base.Start();
        // Assigns DrawProperties to OnBeginEdit, so that callback opens the main dynamic
        // properties panel on this clip.
        OnBeginEdit = DrawProperties;
    }

    private void DrawProperties()
    {
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(this);
    }

    public override IProperty[] GetProperties()
    {
        // Keeps only the first base property and adds a button that runs the same replacement flow
        // as a double click; the base array must hold at least one entry.
        var result = base.GetProperties();
        IProperty[] properties = new IProperty[]
        {
            result[0],
            new GaldaNix_Button(onChangeAnimateOnPropertiesClick){FieldName="替换", ButtonText = "替换动画"}
        };
        return properties;
    }

    private void SetLoopAnimation(bool obj)
    {
        Reference.loopAnimate = obj;
    }

    private void onLoopAnimationStateChanged()
    {
        // Seeks to the current time, which re-evaluates the timeline at the same moment after the
        // loop flag has changed.
        Player.Seek(Player.Time.time);
    }

    private bool GetIfLoopAnimation()
    {
        return Reference.loopAnimate;
    }

    private void onChangeAnimateOnPropertiesClick()
    {
        changeThisAnimateClip();
    }

    internal void SetMotionClip(CharacterMotion motion)
    {
        // The reference is set before SetClip, so the clip and its label both come from the same
        // motion; Refresh reuses this with the current Reference.
        SetReference(motion);
        this.name = "Motion " + motion.motion;
        SetClip(motion);
        var uitext = GetComponentInChildren<Text>();
        uitext.text = Global.Data.GetTranslateCH(motion.motion);
    }

    private void OnHistoryUndoRedoChanged()
    {

    }

    protected override void onClick()
    {
        // The parent row is marked selected before the base click handling runs, and the motion
        // view for this reference is opened after it.
        parent.MarkAsSelected();
        base.onClick();
        parent.ActiveMotionView(Reference);
    }

    public override void Delete()
    {
        parent.Delete(this);
    }

    public override void EditorEndEdit()
    {
        float t1 = GetRectReferenceStart(), t2 = GetRectReferenceEnd();
        float ori1 = this.Reference.start, ori2 = this.Reference.end;
        // The start and end read from the clip's rect are written back into the motion, and the
        // parent is marked dirty afterwards.
        CharacterMotivateHelper.UpdateNewTime(this.Reference, t1, t2);
        parent.SetDirty();
    }

    public override void OnDoubleClick()
    {
        TalbevikDebug.LogEditor("Manager Send double click.", Color.red);
        // Double clicks both with and without selection end in the parent's ChangeMotionClip for
        // this clip.
        changeThisAnimateClip();
    }

    public override void OnSelectedDoubleClick()
    {
        TalbevikDebug.LogEditor("DOUBLE CLICKED.", Color.red);
        changeThisAnimateClip();
    }

    private void changeThisAnimateClip()
    {
        parent.ChangeMotionClip(this);
    }

    /// <summary>
    /// Does nothing here, whereas the transform clip rebuilds itself on ClearDirty.
    /// </summary>
    protected override void ClearDirty() { }

    internal void Refresh()
    {
        SetMotionClip(Reference);
    }
}

/// <summary>
/// 用于表示角色移动的单位. 它的绘制比较特殊. 
/// </summary>
public class TimelineCharacter_Transforms : TimelineCharacter<CharacterMotivate>
{
    [SerializeField]
    private Toggle displayFullPath;

    private List<CharacterMotivate> needsToDrawList = new List<CharacterMotivate>();
    protected override List<CharacterMotivate> GetSource()
    {
        // This is the same list that OpenPathEditor appends to and that FinishCreatePath and
        // UpdateAlreadyDisplayDelta remove from.
        return ctrl.TransCtrl.GetList();
    }

    protected override void Start()
    {
        base.Start();
        // The full-path toggle is hidden as soon as the row starts.
        displayFullPath.gameObject.SetActive(false);
    }

    protected override void AddButtonClick()
    {
        // Refuses to start a second path while the editor is busy; a missing editor singleton
        // gives null, which the comparison with true treats as not editing.
        if (PathEditorStatic.Singleton?.Editing == true)
        {
            Debug.LogWarning("PathEditor Working");
            return;
        }
        // The pointer time is stored first because OpenPathEditor reads it as the time of the
        // first key.
        SetRepresentTime(Player.PointerRepresentTime);
        EventSystem.current.SetSelectedGameObject(null);
        OpenPathEditor();
    }

    public void PointerClick(int value)//Pointer on the ground of this panel.
    {
        // Does nothing when the role-transform timeline menu is turned off in the settings.
        if (!Vision.MovieDirector.Editor.Setting.DisplayTimelineMenu_RoleTransform) return;
        // The time is stored before the menu opens, so the insert-path action uses the clicked
        // time, which the first entry also shows.
        SetRepresentTime(Player.PointerRepresentTime);
        if (value == 1)//When right button click.
        {
            List<popupmenudata> lst = new List<popupmenudata>();
            lst.Add(new popupmenudata { txt = "时刻：" + TimelineText.GetTimeString(GetRepresentTime(), true) });
            lst.Add(new popupmenudata { txt = "在此处添加瞬移节点" });
            lst.Add(new popupmenudata { txt = "插入移动路径", action = OpenPathEditor });
            VisionPopupMenu.DrawMenu(lst.ToArray(), true);
        }
    }

    internal void RedrawContent(ClipRange clip)
    {
        // Calls base.Redraw rather than this class's override, so the free-space update and
        // refresh done in Redraw are not run here.
        base.Redraw(ctrl);
    }

    internal void ActiveEdit()
    {
        float time = Player.Time.time;
        // When a displayed clip covers the current player time, a left click on it is simulated;
        // otherwise a new path is started at that time.
        var find = ds.alreadyDisplay.Find(p => p.Clip.PointIn(time));
        if (find != null)
        {
            find.SendButtonLeftClick();
        }
        else
        {
            SetRepresentTime(time);
            Player.Seek(time);
            OpenPathEditor();
        }
    }

    internal void UpdateTransformDataAt(float time, Transform transform)
    {
        // Role data is updated on the controller first, then the parent is marked dirty.
        ctrl.UpdateRoleData(time, transform);
        parent.SetDirty();
    }

    internal void MarkAgentSelect(Vision.MovieDirector.Role.AI.RoleNaviPathKey key)
    {
    }

    private void OpenPathEditor()
    {
        // The new path holds one key at the stored time, taken from the controller's current
        // position and rotation.
        CharacterMotivate obj = new CharacterMotivate();
        obj.version++;
        obj.Keys.Add(new Vision.MovieDirector.Role.AI.RoleNaviPathKey
        {
            time = this.GetRepresentTime(),
            position = this.ctrl.transform.position,
            rotation = this.ctrl.transform.rotation,
        });
        // The path is added before editing starts, so a path that is left with a single key is
        // later removed by FinishCreatePath.
        this.ctrl.TransCtrl.GetList().Add(obj);
        PathEditorStatic.EditPath(ctrl, obj, finishCreatePath);
    }

    private void finishCreatePath(CharacterMotivate obj)
    {
        FinishCreatePath(obj, ctrl);
    }

    internal TimelineEditorable_Clip GetMonoClip(int id)
    {
        // Linear search by ObjectID over the displayed clips, skipping those with no Clip; returns
        // null when none matches.
        foreach (TimelineCharacter_Clip t_clip in ds.alreadyDisplay)
        {
            if (t_clip.Clip != null && t_clip.Clip.ObjectID == id)
                return t_clip;
        }
        return null;
    }

    internal override void Clear()
    {
        // The displayed clips are only cleared when the controller is missing, which Unity's bool
        // conversion also reports for destroyed objects.
        if (!ctrl)
        {
            base.Clear();
        }
        else
        {
            //Clear Transform Only In Edit Mode.
        }
    }

    internal override void Redraw(CharacterBehaviour ctrl)
    {
        base.Redraw(ctrl);
        // Free spaces are recomputed, which may recycle stale clips, before every remaining clip
        // is refreshed.
        UpdateAlreadyDisplayDelta();
        RefreshAlreadyDisplayedItems();
    }

    /// <summary>
    /// 此方法必须在每个Clip单位从它被编辑器认为的"初始"值"改变"之后调用.
    /// 它用于校正已经显示的Clip群的FreeSpace参数: 也就是限定Clip显示的最大范围.
    /// </summary>
    internal void UpdateAlreadyDisplayDelta()
    {
        int count = ds.alreadyDisplay.Count;
        if (count == 0) return;

        var first = ds.alreadyDisplay[0];
        List<CharacterMotivate> lst = this.ctrl.TransCtrl.GetList();
        // Edits the controller's shared list itself: paths with at most one key that start at 0
        // are dropped.
        lst.RemoveAll(item => item.Keys.Count <= 1 && item.start == 0);
        // Sorting by start makes neighbours by index neighbours in time, which the gap lookup
        // below depends on.
        lst.Sort(SortPathByTime);

        List<TimelineCharacter_TransformsClip> removeList = new List<TimelineCharacter_TransformsClip>();

        for (int i = 0; i < count; i++)
        {
            // Every displayed item is expected to be a TimelineCharacter_TransformsClip.
            var clip = ds.alreadyDisplay[i] as TimelineCharacter_TransformsClip;
            var t_clip = clip.Clip as CharacterMotivate;
            if (!lst.Contains(t_clip))
            {
                // Clips whose path left the list are only collected here, and they are recycled
                // after the loop because the loop indexes alreadyDisplay.
                removeList.Add(clip);
                continue;
            }
            int find = lst.IndexOf(t_clip);
            // Example: with sorted paths A 0..3, B 5..8 and C 10..12, B gets FreeSpace (3, 10), A
            // gets (0, 5) and C gets (8, Player.CaptureMaxLength).
            float min = 0, max = Player.CaptureMaxLength;
            bool exist_prev = find > 0;
            bool exist_next = find < (lst.Count - 1);
            if (exist_prev)
            {
                min = lst[find - 1].end;
            }
            if (exist_next)
            {
                max = lst[find + 1].start;
            }
            clip.FreeSpace = new Vector2(min, max);
        }
        foreach (var rm_item in removeList)
        {
            // Each stale clip is recycled, taken out of the display list and pushed back to the
            // pool for reuse.
            rm_item.Recycle();
            ds.alreadyDisplay.Remove(rm_item);
            ds.freeToUse.Push(rm_item);
        }
    }

    private int SortPathByTime(CharacterMotivate x, CharacterMotivate y)
    {
        return x.start.CompareTo(y.start);
    }

    private void UpdateAlreadyDisplayAndDoRecycle()
    {
        // The predicate removes from needsToDrawList each reference that already has a displayed
        // clip, leaving only paths that have none yet.
        ds.alreadyDisplay.FindAll(clip =>
        {
            var reference = (clip as TimelineCharacter_TransformsClip).Reference;
            bool hasContains = !needsToDrawList.Contains(reference);
            if (!hasContains)
            {
                needsToDrawList.Remove(reference);
            }
            return hasContains;
        });
        RefreshAlreadyDisplayedItems();
    }

    private void RefreshAlreadyDisplayedItems()
    {
        foreach (var t in ds.alreadyDisplay)
        {
            (t as TimelineCharacter_TransformsClip)?.Refresh();
        }
    }

    private void CalculateNeedToDraw(CharacterBehaviour ctrl)
    {
        var screenTime = Player.GetScreenTimeRange();
        needsToDrawList.Clear();
        foreach (CharacterMotivate buffer in ctrl.TransCtrl.GetList())
        {
            // A single-key path is kept only when its start lies strictly inside the screen range:
            // with a screen of 2..6, a key at 6 is skipped.
            if (buffer.Keys.Count == 1)
            {
                if (screenTime.min < buffer.start && screenTime.max > buffer.start)
                {
                    needsToDrawList.Add(buffer);
                }
                continue;
            }
            // Multi-key paths are kept when they overlap the range, ends included: with a screen
            // of 2..6, a path from 6 to 9 is kept.
            if (buffer.end < screenTime.min) continue;
            if (buffer.start > screenTime.max) continue;
            needsToDrawList.Add(buffer);
        }
    }

    private TimelineCharacter_TransformsClip GetT()
    {
        return ds.GetT() as TimelineCharacter_TransformsClip;
    }

    internal List<ClipRange> GetClipRanges()
    {
        List<ClipRange> list = new List<ClipRange>();
        foreach (TimelineCharacter_Clip clip in ds.alreadyDisplay)
        {
            // Clips of another type or with no reference are skipped.
            var item = (clip as TimelineCharacter_TransformsClip)?.Reference;
            if (item != null)
                list.Add(item);
        }
        return list;
    }

    internal static void FinishCreatePath(CharacterMotivate obj, CharacterBehaviour ctrl)
    {
        // An edit that leaves one key or none means nothing moved, so the path is dropped without
        // asking.
        if (obj.Keys.Count <= 1)
        {
            //Cancel created clip.
            ctrl.TransCtrl.GetList().Remove(obj);
        }
        else
        {
            float min1 = obj.start, max1 = obj.end;
            // Gaps are measured against a copy of the list that leaves out the new path.
            List<CharacterMotivate> list = new List<CharacterMotivate>(ctrl.TransCtrl.GetList());
            list.Remove(obj);
            float min2 = 0, max2 = Player.CaptureMaxLength;

            // min2 becomes the latest end of the paths ending at or before, or starting before, the
            // new start, and max2 the earliest start at or after it. Example: neighbours ending at 4
            // and starting at 10, new path 5..12, gives a gap of 4..10.
            foreach (CharacterMotivate subMotivate in list)
            {
                if (subMotivate.end > min2 && (subMotivate.end <= min1 || subMotivate.start < min1))
                    min2 = subMotivate.end;
                if (subMotivate.start < max2 && subMotivate.start >= min1)
                    max2 = subMotivate.start;
            }
            //可用的时间长度
            float available1 = Mathf.Clamp(min1, min2, max2);
            // Example: with a gap of 4..10 and a new path of 5..12, available1 is 5 and available2
            // is 10, so the end overflows.
            float available2 = Mathf.Clamp(max1, min2, max2);
            if (available2 < obj.end || available1 > obj.start)
            {
                // Spans under 0.05 are too short to hold the path, so it is removed and a message
                // is shown.
                float ori_length = Mathf.Abs(available2 - available1);
                if (ori_length < 0.05f)
                {
                    ctrl.TransCtrl.GetList().Remove(obj);
                    TalbevikCor.Win32.MessageBox.ShowTopMost("没有足够的空间插入内容, 已经取消插入");
                    return;
                }
                else
                {
                    // The dialog reports the gap length and the path length; Yes compresses the
                    // path into the span, No cuts it to the span, and Cancel removes it.
                    var result = TalbevikCor.Win32.MessageBox.ShowTopMost("此处最大容纳最大为{0},此行动{1}超出范围,选择 '是(OK)'压缩, '否(NO)'裁切舍弃超出片段,".F(max2 - min2, obj.end - obj.start) + "'取消(CANCEL)'则取消此次插入操作", "错误", TalbevikCor.Win32.DefaultButtons.YesNoCancel);
                    if (result == TalbevikCor.Win32.DialogResult.Yes)
                    {
                        CharacterMotivateHelper.UpdateNewTime(obj, available1, available2);
                    }
                    else if (result == TalbevikCor.Win32.DialogResult.No)
                    {
                        CharacterMotivateHelper.CutTo(obj, available1, available2);
                    }
                    else
                    {
                        ctrl.TransCtrl.GetList().Remove(obj);
                        TalbevikCor.Win32.MessageBox.ShowTopMost("插入已经取消");
                    }
                }
            }
            // The row is redrawn in every case, including after a removal.
            ctrl.ReferenceTimeline.RedrawContent(obj);
            // Stops once the path has been removed or has no keys left.
            if (ctrl.TransCtrl.GetList().Contains(obj) == false || (obj != null && obj.Keys.Count <= 0))
            {
                return;
            }
            obj.version++;
            //请求,并应用此序列(片段)进行动画绘制.
            obj.Keys.Sort(new Vision.MovieDirector.Role.AI.sortRoleKeyByTime());
            // After 0.35 s the navigation animation is checked; when that check finishes, a
            // further 0.5 s later the clip showing this path is clicked and the preview watcher
            // starts.
            TalbevikCor.Unity.CoroutineHelper.DoInLater(
                () =>
                {
                    ctrl.CheckAnimateForNavi(obj,
                        () =>
                        {
                            //此方法将要调用大约0.5秒钟
                            TalbevikCor.Unity.CoroutineHelper.DoInLater
                            (
                                () =>
                                {
                                    ctrl.ReferenceTimeline.GetTransformClip(
                                        (clip) =>
                                        {
                                            return clip.Clip == obj;
                                        }
                                    )
                                    .SendButtonLeftClick();
                                    TalbevikCor.Unity.CoroutineHelper.PushCoroutine(waitClickQuickPathPreview(obj));
                                }
                                , 0.5f
                            );
                        }
                    );
                }
                , 0.35f
            );
        }
    }

    private static void callback_reedit(CharacterMotivate obj)
    {

    }

    /// <summary>
    /// Polls at the end of each frame until ContentEditor reports a click that cancels the
    /// selection, then clears this path's preview.
    /// </summary>
    private static System.Collections.IEnumerator waitClickQuickPathPreview(CharacterMotivate reference)
    {
        while (true)
        {
            if (ContentEditor.ClickCancelSelectArea())
                break;
            yield return new WaitForEndOfFrame();
        }
        PathEditorStatic.ClearPreviewPath(reference);
    }
}

/// <summary>
/// Transforms类型的clip
/// </summary>
public class TimelineCharacter_TransformsClip : TimelineCharacter_Clip<CharacterMotivate>
    , TalbevikCor.MVC.Interfaces.IMediator
{
    [SerializeField]
    private DataStruct ds = new DataStruct();
    private class DataStruct : UIPanelDataStruct<TimelineCharacter_TransformsClipKeyflag>
    {
        /// <summary>
        /// The predicate returns true for every key flag.
        /// </summary>
        protected override System.Func<TimelineCharacter_TransformsClipKeyflag, bool> checkInVisibleMethod
        {
            get
            {
                return obj => true;
            }
        }
    }

    /// <summary>
    /// 这个字段用于表示它可以被移动的范围.
    /// </summary>
    public Vector2 FreeSpace { get; set; } = Vector2.zero;

    /// <summary>
    /// Transform Clip是否可以被拉伸?
    /// 如果是false,滚动条就不会出现.
    /// </summary>
    public override bool CanResize
    {
        get
        {
            // A single-key path is drawn as a fixed marker and cannot be stretched; a missing
            // reference also gives false.
            return Reference == null ? false : Reference.Keys.Count > 1;
        }
    }

    [SerializeField] private Text label;
    [SerializeField] private Image childFlag;

    [System.Serializable]
    private struct ColorBlock
    {
        public Color Posture, Motivate, Begain;
    }

    private delegate ClipRange provideClipRange();

    protected override void Start()
    {
        base.Start();
        // The hash code keeps the mediator name distinct per instance; registering subscribes to
        // the selection names returned by listNotificationInterests.
        mediatorName = "TimelineCharacter_TransformsClip_" + GetHashCode();
        Vision.MovieDirector.Notification.instance.RegisterMediator(this);
    }

    protected override void ClearDirty()
    {
        Refresh();
    }

    public override void Prepare()
    {
        base.Prepare();
    }

    public override void Recycle()
    {
        // The reference is dropped before base recycling so a pooled clip holds no path.
        SetReference(null);
        base.Recycle();
    }

    private void CheckDsPrefab()
    {
        if (ds.prefab == null)
        {
            // The first time this runs, the key flag component is taken from childFlag through
            // RawComponent and used as the pool template, and the template itself is hidden.
            ds.prefab = childFlag.RawComponent<TimelineCharacter_TransformsClipKeyflag>();
            ds.prefab.gameObject.SetActive(false);
        }
    }

    public override void EditorEndEdit()
    {
        float t1 = GetRectReferenceStart(), t2 = GetRectReferenceEnd();
        float ori1 = this.Reference.start, ori2 = this.Reference.end;
        CharacterMotivateHelper.UpdateNewTime(this.Reference, t1, t2);
        parent.SetDirty();
        // Same as the motion clip's end of edit, but it also clears this path's preview.
        PathEditorStatic.ClearPreviewPath(Reference);
    }

    protected override void onSetReference()
    {
        // Every SetReference rebuilds the clip and its key flags.
        clearDirtyPrivate();
    }

    private void clearDirtyPrivate()
    {
        CharacterMotivate clip = this.Reference;
        clip.version++;
        clip.Keys.Sort(SortNavKeyByTime);
        this.label.text = string.Empty;
        // A single key is drawn 10 units wide at its start time; multi-key paths take their size
        // from SetClip, and ContentEditor is told about the change.
        if (clip.Keys.Count == 1)
        {
            setSize(10);
            SetStartTime(clip.start);
            this.name = $"pos_{clip.start}";
        }
        else
        {
            SetClip(clip);
            ContentEditor.Singleton.NotifySizeChanged(this);
            this.name = $"mov_{clip.TimelineID}_{clip.start}_{clip.end}";
        }

        //Update Ds.Child

        CheckDsPrefab();

        List<TimelineCharacter_TransformsClipKeyflag> lst = new List<TimelineCharacter_TransformsClipKeyflag>(ds.alreadyDisplay);
        // Flags are kept only when their key is still in the path; the keys of the kept flags are
        // listed so that no new flag is made for them.
        lst.RemoveAll(obj => !clip.Keys.Contains(obj.ReferenceKey));
        var keys = lst.ConvertAll(obj => obj.ReferenceKey);

        foreach (var subItem in ds.alreadyDisplay)
        {
            if (lst.Contains(subItem) == false)
            {
                // Flags for removed keys go back to the pool, and the display list drops them
                // afterwards.
                subItem.Recycle();
                ds.freeToUse.Push(subItem);
            }
        }
        ds.alreadyDisplay.RemoveAll(obj => lst.Contains(obj) == false);

        if (clip.Keys.Count > 1)
        {
            clip.version++;
            clip.Keys.Sort(SortNavKeyByTime);
            int count = clip.Keys.Count;
            // Example: for keys at 1, 3 and 5 where flags exist for 1 and 5, one new flag is made
            // for 3 with index 2.
            for (int i = 0; i < count; i++)
            {
                var item = clip.Keys[i];
                if (keys.Contains(item) == false)
                {
                    var obj = ds.GetT();
                    ds.alreadyDisplay.Add(obj);
                    obj.Prepare();
                    obj.SetFlag(item, () => clip.start);
                    obj.SetIndex(i + 1);
                }
            }
        }
        foreach (var item in ds.alreadyDisplay)
        {
            // Flags read clip.start through the lambda each time they refresh, so later start
            // changes are picked up.
            item.Refresh(() => clip.start);
        }
    }

    /// <summary>
    /// 在标签上获取对应的数据.
    /// </summary>
    /// <param name="flag">要获取数据的标签.</param>
    /// <param name="curr">当前标签绘制的数据: 方便清除绘制.</param>
    /// <param name="prev">前一个标签绘制的数据: 方便清除绘制.</param>
    /// <param name="next">后一个标签绘制的数据: 方便清除绘制.</param>
    internal void ListNearTips(Vision.MovieDirector.Role.AI.RoleNaviPathKey flag
        , out w2sRoleNavPointAgent curr
        , out w2sRoleNavPointAgent prev
        , out w2sRoleNavPointAgent next)
    {
        List<Vision.MovieDirector.Role.AI.RoleNaviPathKey> keys =
            new List<Vision.MovieDirector.Role.AI.RoleNaviPathKey>(this.Reference.Keys);
        keys.Sort(SortNavKeyByTime);
        // A flag that is not in the path gives -1 here, so prev stays null and next becomes the
        // agent of the first key.
        int index = keys.IndexOf(flag);
        bool existPrev = index > 0;
        bool existNext = index < (keys.Count - 1);

        w2sRoleNavPointAgent p = null;
        next = null;
        curr = prev = p;

        curr = PathEditorStatic.GetDrawnAgent(flag);
        if (existPrev)
        {
            prev = PathEditorStatic.GetDrawnAgent(keys[index - 1]);
        }
        if (existNext)
        {
            next = PathEditorStatic.GetDrawnAgent(keys[index + 1]);
        }
    }

    internal void TrySetAgentSelectBy(Vision.MovieDirector.Role.AI.RoleNaviPathKey ke)
    {
        var agent = PathEditorStatic.GetDrawnAgent(ke);
        agent?.MarkAsEdit();
    }

    /// <summary>
    /// 计算节点在移动路径上的相对时间
    /// </summary>
    /// <param name="referenceKey"></param>
    /// <param name="before"></param>
    /// <param name="after"></param>
    internal void Calculate(Vision.MovieDirector.Role.AI.RoleNaviPathKey referenceKey
        , out float before
        , out float after)
    {
        // Example: keys at 2, 5 and 9 with referenceKey at 5 give before 3 and after 4; the first
        // and last keys get 0 on their open side.
        before = after = 0;

        List<Vision.MovieDirector.Role.AI.RoleNaviPathKey> keys = new List<Vision.MovieDirector.Role.AI.RoleNaviPathKey>(this.Reference.Keys);
        keys.Sort(SortNavKeyByTime);
        int index = keys.IndexOf(referenceKey);
        bool existPrev = index > 0;
        bool existNext = index < (keys.Count - 1);

        float min = 0, max = 0;

        if (existPrev)
        {
            min = keys[index - 1].time;
            before = keys[index].time - min;
        }
        else
        {
            before = 0;
        }
        if (existNext)
        {
            max = keys[index + 1].time;
            after = max - keys[index].time;
        }
        else
        {
            after = 0;
        }
    }

    private int SortNavKeyByTime(Vision.MovieDirector.Role.AI.RoleNaviPathKey x, Vision.MovieDirector.Role.AI.RoleNaviPathKey y)
    {
        return x.time.CompareTo(y.time);
    }

    public override void Delete()
    {
        parent.Delete(this);
    }

    public override void onUnEdit()
    {
        PathEditorStatic.ClearPreviewPath(Reference);
    }

    public override void OnSelectedDoubleClick()
    {
        // The existing path is reopened in the path editor with the parent's controller; the
        // callback only logs an error-level message.
        PathEditorStatic.EditPath(parent.Ctrl, this.Reference, ReferenceWasReEdit);
    }

    private void ReferenceWasReEdit(CharacterMotivate obj)
    {
        Debug.LogError(GetType().FullName + " was re edit.");
    }

    protected override void onClick()
    {
        // The preview starts before base click handling; onUnEdit, EditorEndEdit and
        // waitClickQuickPathPreview clear it.
        PathEditorStatic.PreviewPath(Reference, parent.Ctrl);
        base.onClick();
    }

    private void EnableChildDisplayIndex(bool val)
    {
        foreach (TimelineCharacter_TransformsClipKeyflag sub in ds.alreadyDisplay)
        {
            // Turned on and off by the select and deselect notifications handled below.
            sub.SetEnableTextGraphic(val);
        }
    }

    private void setSize(float width)
    {
        var rect = transform as RectTransform;
        var d = rect.sizeDelta;
        d.x = width;
        rect.sizeDelta = d;
    }

    private void SetStartTime(float time)
    {
        // Example: time 2, Player.Offset 1 and Player.TimeFiexScale 50 give an x of 150.
        float x = (time + Player.Offset) * Player.TimeFiexScale;
        var rect = transform as RectTransform;
        var ap = rect.anchoredPosition;
        ap.x = x;
        rect.anchoredPosition = ap;
    }

    internal float ClampTime(float time)
    {
        // Free spaces are refreshed through the parent first; then, with FreeSpace (3, 10), 2
        // becomes 3, 12 becomes 10 and 5 stays 5.
        UpdateFreeSpace();

        if (time < FreeSpace.x)
        {
            return FreeSpace.x;
        }
        if (time > FreeSpace.y)
        {
            return FreeSpace.y;
        }
        return time;
    }

    private void UpdateFreeSpace()
    {
        parent.Trans_UpdateAlreadyDisplayDelta();
    }

    internal void Refresh()
    {
        clearDirtyPrivate();
    }

    protected override bool AnyChildHasLighted()
    {
        // True as soon as any key flag is lit.
        foreach (TimelineCharacter_TransformsClipKeyflag obj in ds.alreadyDisplay)
        {
            if (obj.isLighted)
            {
                return true;
            }
        }
        return false;
    }

    #region TalbevikCor.MVC

    public string mediatorName { get; set; }

    public void HandleNotification(TalbevikCor.MVC.Patterns.Notification notification)
    {
        string name = notification.name;
        // Deselection hides the flags' index text and selection shows it, but only when the
        // notification data is this clip.
        if (name == "SelectionDeselectTimelineEditable")
        {
            IfDeselectIsMySelf(notification.data as TimelineCharacter_TransformsClip, false);
        }
        else if (name == "SelectionSelectTimelineEditable")
        {
            IfDeselectIsMySelf(notification.data as TimelineCharacter_TransformsClip, true);
        }
    }

    private void IfDeselectIsMySelf(TimelineCharacter_TransformsClip item, bool val)
    {
        // Data of another type becomes null through the as cast and is ignored here.
        if (!item) return;
        if (this == item)
        {
            EnableChildDisplayIndex(val);
        }
    }

    public string[] listNotificationInterests()
    {
        return new string[]
        {
            "SelectionDeselectTimelineEditable",
            "SelectionSelectTimelineEditable"
        };
    }

    public void SendNotification(string name, object data)
    {
        Vision.MovieDirector.Notification.instance.SendNotification(name, data);
    }

    #endregion

}
