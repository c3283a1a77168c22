/*
 * Draws a timeline row for a character's CharacterMotion clips. Redraw only stores the controller
 * and marks the row dirty. The next Update runs Refresh, which picks the motions overlapping the
 * visible time range and returns views of hidden motions to the pool. It then creates views for
 * newly visible motions and moves the add button past the rightmost clip. The static representTime
 * is where new motions are inserted, and AddMotion clamps each new motion into the free gap around
 * that time.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using UnityEngine.EventSystems;

using Vision.MovieDirector;
using System.Linq;
using UnityEngine.UI;

public class TimelineCharacter_Motions : TimelineCharacter_
{
    [SerializeField] Button add;

    /// <summary>
    /// Static, so every motion row shares one insertion time.
    /// </summary>
    internal static float representTime = 0;

    const int button_positionOffSet = 5;

    public CharacterBehaviour Ctrl
    {
        get;
        private set;
    }

    TimelineCharacter_MotionPreview motionPreview;

    List<CharacterMotion> needsToDrawList = new List<CharacterMotion>();

    void Start()
    {
        add.onClick.AddListener(AddItemClick);
        motionPreview = TimelineCharacter_MotionPreview.GetInstance();
    }

    private void AddItemClick()
    {
        representTime = Player.PointerRepresentTime;
        testCreateMotion();
    }
    /// <summary>
    /// #1 右键
    /// </summary>
    /// <param name="value"></param>
    public void PointerClick(int value)
    {
        // Converts pointer x to timeline time: with x 300, header 100, scale 50 and offset 1, (300
        // - 100) / 50 - 1 = 3 s.
        representTime = (UserInputUtility.MousePosition.x - Player.ConstHeaderWidth) / Player.TimeFiexScale - Player.Offset;
        // Only button 1 opens the menu; other buttons just move representTime.
        if (value == 1)
        {
            VisionPopupMenu.DrawMenu(new popupmenudata[]{
                new popupmenudata(){
                    txt="时刻："+representTime.ToString("F")
                },
                new popupmenudata(){
                    txt="插入动画",
                    action=testCreateMotion
                }
            },true);
        }
    }
    /// <summary>
    /// Clamps a clip between the end of the previous clip and the start of the next one, in start
    /// order; the first clip is bounded by 0 and the last by CaptureMaxLength. Example: neighbours
    /// ending at 2 and starting at 6 turn a clip of 1.5 to 7 into 2 to 6.
    /// </summary>
    internal void RedrawContent(ClipRange clip)
    {
        List<ClipRange> bl = new List<ClipRange>(Ctrl.Get<CharacterMotion>());
        bl.Sort(new System.Comparison<ClipRange>(SortByTime));
        // If the clip is not in the list, ind is -1, so prevV stays 0 and nextV becomes the first
        // clip's start.
        int ind = bl.IndexOf(clip);
        float prevV = 0;

        if (ind>0)
        {
            prevV = bl[ind - 1].end;
        }

        float nextV = Player.CaptureMaxLength;
        if (ind+1<bl.Count)
        {
            nextV = bl[ind + 1].start;
        }

        clip.start = Mathf.Clamp(clip.start,prevV,nextV);
        clip.end = Mathf.Clamp(clip.end, prevV, nextV);

        Refresh();


    }
    int SortByTime(ClipRange x, ClipRange y) {
        return x.start.CompareTo(y.start);
    }

    /// <summary>
    /// 根据动作名添加
    /// </summary>
    /// <param name="motion"></param>
    internal void AddMotion(string motion)
    {
        // Animations shorter than 0.2 s are stretched to 0.2 s so the clip stays visible.
        float timeLength = Ctrl.AnimCtrl.GetAnimation(motion).length;
        if (timeLength < 0.2f)
        {
            timeLength = 0.2f;
        }
        var s = representTime;
        var e = s + timeLength;
        RunClamp(ref s, ref e);
        Ctrl.AnimCtrl.AddMotion(motion, s, e);
        Redraw(Ctrl);

    }

    protected override void RemoveClip(ClipRange clip)
    {
        Ctrl.GetModule<CharacterMotion>().GetList().Remove(clip as CharacterMotion);
    }

    internal void ActiveMotionView(CharacterMotion motion)
    {
        // The preview closes itself once this motion is no longer selected in the editor.
        motionPreview.DisplayMotion(motion, Ctrl, () => !ContentEditor.Singleton.CheckSelectionState(motion));
    }

    internal void ChangeMotionOrCreateNewAt(float time)
    {
        SetRepresentTime(time);
        // The first displayed clip covering the time is replaced; with no such clip, the animation
        // window opens with no callback instead.
        var clips = ds.alreadyDisplay.Where(p => p.Clip.start <= time && p.Clip.end >= time).ToArray();
        if (clips != null && clips.Length > 0)
        {
            var c = clips[0] as TimelineCharacter_MotionsClip;
            if (c)
            {
                ChangeMotion(c);
                return;
            }
        }
        VAEditor.CharAnimationsWindow.RenewAnimate(parent.Ctrl, null, "");
    }

    /// <summary>
    /// Sets min to the latest end at or before mstart and max to the earliest start at or after
    /// mstart, then clamps both ends into that gap. Example: motions 0 to 2 and 5 to 7 with a new
    /// motion from 3 to 6.5 give min 2 and max 5, so it becomes 3 to 5.
    /// </summary>
    private void RunClamp(ref float mstart, ref float mend)
    {
        var min = 0f;
        float max = Player.CaptureMaxLength;
        var all = Ctrl.Get<CharacterMotion>();
        foreach (var m in all)
        {
            if (m.end > min)
            {
                if (m.end <= mstart)
                {
                    min = m.end;
                }
            }
            if (m.start < max)
            {
                if (m.start >= mstart)
                {
                    max = m.start;
                }
            }
        }
        mstart = Mathf.Clamp(mstart, min, max);
        mend = Mathf.Clamp(mend, min, max);
    }

    /// <summary>
    /// 替换
    /// </summary>
    /// <param name="clip"></param>
    public void ChangeMotion(TimelineCharacter_MotionsClip clip)
    {
        // The callback passed to the window writes the chosen animation name into the clip's
        // motion and refreshes that view.
        VAEditor.CharAnimationsWindow.RenewAnimate(parent.Ctrl, (newMotion) =>
        {
            (clip.Clip as CharacterMotion).motion = newMotion;
            clip.Refresh();
        }, "");
    }


    /// <summary>
    /// Searches only the clips currently displayed, so a motion outside the visible range returns
    /// null.
    /// </summary>
    internal TimelineEditorable_Clip GetMonoClip(int id)
    {
        foreach (var item in ds.alreadyDisplay)
        {
            if (item.Clip.ObjectID == id)
            {
                return item;
            }
        }
        return null;
    }
    void testCreateMotion()
    {
        VAEditor.CharAnimationsWindow.RenewAnimate(parent.Ctrl, null, "");
    }


    internal override void Redraw(CharacterBehaviour ctrl)
    {
        this.Ctrl = ctrl;
        isDirty = true;
    }
    internal override void Clear()
    {
        // With a controller set, Clear leaves the displayed views alone; they are reconciled by
        // Refresh instead.
        if (!Ctrl)
        {
            base.Clear();
            return;
        }
    }
    bool isDirty = false;
    private void Update()
    {
        if (isDirty)
        {
            isDirty = false;
            Refresh();
        }
    }
    private void Refresh()
    {
        // The order matters: the recycle step takes out motions that already have a view, so Draw
        // creates views only for new ones.
        CalculateNeedToDraw();
        UpdateAlreadyDisplayAndDoRecycle();
        foreach (var item in needsToDrawList)
        {
            Draw(item);
        }
        needsToDrawList.Clear();
        UpdateAddButtonPosition();
    }
    /// <summary>
    /// Views whose motion is no longer to be drawn go back to the pool. Motions that already have a
    /// view are removed from needsToDrawList.
    /// </summary>
    private void UpdateAlreadyDisplayAndDoRecycle()
    {

        // The predicate has a side effect: each motion that is kept is removed from
        // needsToDrawList while the stale views are collected.
        var stale = ds.alreadyDisplay.FindAll(
            (clip) =>
            {
                var d = clip.Clip as CharacterMotion;
                var res = !needsToDrawList.Contains(d);
                if (!res)
                {
                    needsToDrawList.Remove(d);
                }
                return res;
            });
        // Stale views are removed after FindAll returns, so alreadyDisplay is not changed while it
        // is being searched.
        foreach (var item in stale)
        {
            ds.alreadyDisplay.Remove(item);
            item.Recycle();
            ds.freeToUse.Push(item);
        }
        foreach (var item in ds.alreadyDisplay)
        {
            (item as TimelineCharacter_MotionsClip).Refresh();
        }
    }
    private void CalculateNeedToDraw()
    {
        needsToDrawList.Clear();
        var tc = Player.GetScreenTimeRange();
        foreach (var item in Ctrl.Get<CharacterMotion>())
        {
            // The test is inclusive: a motion that just touches the screen edge is still drawn.
            if (item.end < tc.min || item.start > tc.max)
            {
                continue;
            }
            needsToDrawList.Add(item);
        }
    }
    private void Draw(CharacterMotion item)
    {
        TimelineCharacter_MotionsClip c = GetT();
        ds.alreadyDisplay.Add(c);
        c.Prepare();
        c.SetMotionClip(item);
    }
    void UpdateAddButtonPosition()
    {
        float pos_max = 0;
        float width = ((RectTransform)transform).rect.size.x;
        foreach (var item in ds.alreadyDisplay)
        {
            // Uses each clip's right edge plus 5 px; only edges inside the row width count, so
            // with no clips the button sits at 0.
            float presign = item.Size.x + item.Rect.anchoredPosition.x + button_positionOffSet;
            if (presign < width && presign > pos_max)
            {
                pos_max = presign;
            }
        }
        ((RectTransform)add.transform).anchoredPosition = new Vector2(pos_max, 0);
    }
    /// <summary>
    /// Uses the same visible-range filter as CalculateNeedToDraw, but returns an empty list when
    /// the source is null.
    /// </summary>
    internal List<CharacterMotion> GetMotions()
    {
        List<CharacterMotion> all = new List<CharacterMotion>();
        var rang = Player.GetScreenTimeRange();
        var src = Ctrl.Get<CharacterMotion>();
        if (src != null)
        {
            foreach (CharacterMotion item in src)
            {
                if (item.end < rang.min || item.start > rang.max)
                {
                    continue;
                }
                all.Add(item);
            }
        }
        return all;
    }

    private TimelineCharacter_MotionsClip GetT()
    {
        return ds.GetT() as TimelineCharacter_MotionsClip;
    }

    /// <summary>
    /// Zero or negative times store 0.
    /// </summary>
    internal void SetRepresentTime(float time)
    {
        if (time > 0)
        {
            representTime = time;
        }
        else
        {
            representTime = 0;
        }
    }
}
