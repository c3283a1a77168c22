/*
 * Drives selection and on-screen editing of timeline clips through one shared instance set in
 * Awake. Edit selects a clip, moves the handle overlay (gui) under the clip's parent and copies
 * its rect. It also opens the properties panel when the clip has properties and computes the time
 * bounds of neighbouring clips, which TestHit uses to stop a drag at them. Overlay position and
 * size events only set a dirty flag; the next Update writes the overlay's x and width back into
 * the selected clip. UnEdit and ShutdownAndClear return the overlay to this object and hide it,
 * and the nested editor registered with VisionEditor routes Delete here. Selection changes are
 * broadcast as Facade notifications, and while a handle is pressed the cursor label shows its
 * time.
 */
using AABB;

using TalbevikCor;
using TalbevikCor.MVC;
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using IObserver = TalbevikCor.MVC.Interfaces.IObserver;

public class ContentEditor : MonoBehaviour, IMediator, IObserver, INotifier, ICursorDescriptionDriver, IHotkeyHandler
{
    public string mediatorName { get; set; } = "ContentEditor";

    /// <summary>
    /// Chooses the neighbour time-bound test over the rect list in testHit.
    /// </summary>
    private bool usingMinMaxTest = true;

    /// <summary>
    /// Registers itself with VisionEditor when constructed, which happens in Awake.
    /// </summary>
    private class _Editor:editorbase
    {
        public _Editor()
        {
            this.EditorName = "Content Editor";
            VisionEditor.Editor.AddNormalEditor(this);
        }

        public override bool Delete()
        {
            if(!singleton.Selection.isSelected)
            {
                return false;
            }
            // The selected clip is taken before UnEdit, which clears the selection, so it can
            // still be deleted.
            var selection = singleton?.Selection.CurrentActive;
            singleton?.UnEdit();
            selection.Delete();
            return true;
            
        }

        public override bool Copy()
        {
            return true;
        }

        public override bool Paste()
        {

            return true;
        }
    }
    #region Singleton
    private _Editor Editor;
    private static ContentEditor singleton;
    public static ContentEditor Singleton
    {
        get
        {
            return singleton;
        }
    }
    #endregion
    public ContentEditorGUI gui;
    public ContentEditorSelection Selection
    {
        get
        {
            return m_Selection;
        }
    }

    private ContentEditorSelection m_Selection = new ContentEditorSelection();
    private bool isDirty = false;
    private string float2StringFormat = "0.000";
    /// <summary>
    /// Time.time before which clicks are not checked as a cancel; OnSetNewActiveClip sets it 0.1 s
    /// after a new selection.
    /// </summary>
    private float cancelSelectTimeClock;

    /// <summary>
    /// UnEdit does nothing while the current frame is within two frames of this value; 100 blocks
    /// frames 98 to 102.
    /// </summary>
    public static int BlockUnEditFrame;

    /// <summary>
    /// Sets the shared instance used by the static helpers; Start then wires the overlay's events,
    /// so gui must be assigned in the scene.
    /// </summary>
    private void Awake()
    {
        singleton = this;
        Editor = new _Editor();
    }

    private void Start()
    {
        Selection.OnItemSelect.AddListener(ItemSelected);
        Selection.OnItemDeselect.AddListener(ItemDeselected);
        gui.gameObject.SetActive(false);
        gui.OnSizeChanged.AddListener(GuiSizeChanged);
        gui.OnPositionChanged.AddListener(GuiPositionChanged);

        Facade.instance.RegisterMediator(this);
        normalText = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                textColor = Color.black
            }
        };
    }

    private void Update()
    {
        // Overlay moves and resizes collected during a frame are applied once, on the next Update.
        if (isDirty)
        {
            isDirty = false;
            ClearDirty();
        }

        if (Selection.isSelected)
        {
            // While no handle is pressed, the overlay follows the clip's rect and picks up changes
            // made elsewhere.
            if (gui.flag == ContentEditorGUIHandles.ContentEditorGUIHandle.None)
            {
                UpdateGUIDetails(Selection.CurrentActive.Rect);
            }
        }

        // Clicks within 0.1 s of a new selection are not handled here.
        if (Selection.isSelected && cancelSelectTimeClock < Time.time)
        {
            if (UserInputUtility.GetUp(0))
            {
                if (gui.ShouldClearDirty())
                {
                    GuiDragEnd();
                }
            }
            if (UserInputUtility.Click)
            {
                // A click with pointer y below 256 that is not on a Left, Center or Right handle
                // ends editing.
                if (UserInputUtility.MousePosition.y < 256)
                {
                    switch (ContentEditor.singleton.gui.flag)
                    {
                        case ContentEditorGUIHandles.ContentEditorGUIHandle.Left:
                        case ContentEditorGUIHandles.ContentEditorGUIHandle.Center:
                        case ContentEditorGUIHandles.ContentEditorGUIHandle.Right:
                            break;
                        case ContentEditorGUIHandles.ContentEditorGUIHandle.None:
                        default:
                            UnEdit();
                            break;
                    }
                }
            }
        }

        // Separately, a click in the area accepted by ClickCancelSelectArea while
        // VisionMaskGraphic3D.pointerStay is set also ends editing.
        if (VisionMaskGraphic3D.pointerStay && ClickCancelSelectArea())
        {
            UnEdit();
        }
    }

    /// <summary>
    /// Ends the clip's edit before marking it dirty; with no selection nothing happens.
    /// </summary>
    public void GuiDragEnd()
    {
        var current = Selection.CurrentActive;
        current?.EditorEndEdit();
        if (current == null) return;
        current.SetDirty();
    }

    internal bool CheckSelectionState(ClipRange clip)
    {
        return Selection.CurrentActiveClip == clip;
    }

    internal void NotifySizeChanged(TimelineEditorable_Clip clip)
    {
        if (clip == Selection.CurrentActive)
        {
            UpdateGUIDetails(clip.Rect);
        }
    }

    void ItemDeselected(TimelineEditorable_Clip arg0) {
        ItemSelectionStateChange(arg0, false);
    }

    void ItemSelected(TimelineEditorable_Clip arg0) {
        ItemSelectionStateChange(arg0, true);
    }

    /// <summary>
    /// Broadcasts SelectionSelectTimelineEditable or SelectionDeselectTimelineEditable with the
    /// clip as data.
    /// </summary>
    void ItemSelectionStateChange(TimelineEditorable_Clip clip,bool isSelected)
    {
        if (!isSelected)
        {
            Facade.instance.SendNotification("SelectionDeselectTimelineEditable", clip);
            return;
        }
        Facade.instance.SendNotification("SelectionSelectTimelineEditable", clip);
    }

    void GuiPositionChanged(Vector2 arg0) {
        isDirty = true;
    }

    void GuiSizeChanged(Vector2 arg0) {
        isDirty = true;
    }

    void ClearDirty()
    {
        if (Selection.isSelected)
        {
            UpdateClipProperty();
        }
    }

    /// <summary>
    /// Copies the overlay's x and width into the selected clip, with width held to at least 5, so 3
    /// becomes 5. Callers check first that a clip is selected.
    /// </summary>
    void UpdateClipProperty()
    {
        var selection = Selection.CurrentActive;
        selection.PositionX = gui.Rect.anchoredPosition.x;

        float minWidth = 5;
        float width = gui.Rect.rect.width;
        if (width < minWidth)
            width = minWidth;

        selection.Width = width;

    }

    /// <summary>
    /// Set current selected item and change Gui state
    /// </summary>
    /// <param name="clip"></param>
    public void Edit(TimelineEditorable_Clip clip)
    {
        // The previous clip gets onUnEdit only when a different clip is chosen.
        if (clip != Selection.CurrentActive)
        {
            Selection.CurrentActive?.onUnEdit();
        }
        Editor.SetActive();
        VisionEditor.Editor.TopEditor(Editor);
        //change selected state
        Selection.SetSelect(clip);
        //update gui state
        //Update ClipEditor / ContentEditor GUI's state

        //State: only move 
        gui.SetStateMoveOnly(!clip.CanResize);

        // The dynamic properties panel opens only for a clip that returns a non-empty property
        // array.
        IProperty[] properties = clip.GetProperties();
        if (properties != null)
        {
            if (properties.Length != 0)
            {
                VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(clip);
            }

        }
        // OnBeginEdit runs with the selection cleared; the clip is selected again after its rect
        // is copied.
        Selection.ClearSelect();
        clip.OnBeginEdit?.Invoke();
        UpdateSelectedRect(clip.Rect);
        Selection.SetSelect(clip);

        OnSetNewActiveClip();
    }

    /// <summary>
    /// Reparents the overlay to the clip's parent so both anchored positions share one space, then
    /// copies anchors, pivot, size and position.
    /// </summary>
    public void UpdateSelectedRect(RectTransform rect)
    {
        //update gui state
        gui.transform.SetParent(rect.parent);
        gui.Rect.anchorMax = rect.anchorMax;
        gui.Rect.anchorMin = rect.anchorMin;
        gui.Rect.pivot = rect.pivot;
        UpdateGUIDetails(rect);
    }

    /// <summary>
    /// Shows the overlay, starts the 0.1 s click guard and recomputes neighbour bounds for the new
    /// selection.
    /// </summary>
    void OnSetNewActiveClip()
    {
        OnSelectionStateChange();
        this.cancelSelectTimeClock = Time.time + 0.1f;
        UpdateAABBColliders();
    }

    void UpdateGUIDetails(RectTransform rect)
    {
        if (rect == null) return;
        gui.Rect.sizeDelta = rect.sizeDelta;
        gui.Rect.anchoredPosition = rect.anchoredPosition;
        // The last sibling is drawn above the clips that share the parent.
        gui.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Rebuilds Lay from the rects of active sibling clips other than the selected one and the
    /// overlay, then finds the time window the selected clip may move in.
    /// </summary>
    void UpdateAABBColliders()
    {

        if (Lay == null)
        {
            Lay = new List<AABB.Object>();
        }
        Lay.Clear();


        var current = Selection.CurrentActive;
        // With no selection Lay stays empty and the bounds keep their old values.
        if (!current)
        {
            return;
        }

        var parent = current?.Rect.parent as RectTransform;
        List<TimelineEditorable_Clip> cms = new List<TimelineEditorable_Clip>();

        for (int i = 0; i < parent.childCount; i++)
        {
            TimelineEditorable_Clip clip = parent.GetChild(i).GetComponent<TimelineEditorable_Clip>();
            if (clip)
            {
                if (clip.gameObject.activeInHierarchy == false)
                {
                    continue;
                }
                cms.Add(clip);
            }
        }

        for (int i = 0; i < cms.Count; i++)
        {
            var clip = cms[i];
            if (current == clip)
            {
                continue;
            }
            if (gui.gameObject == clip.gameObject)
            {
                continue;
            }
            Lay.Add(new AABB.Object(clip.Rect));
        }

        //find preference
        var cls = new List<TimelineEditorable_Clip>(cms);
        cls.Remove(current);

        // Starts and ends of the other clips are filtered separately.
        var mins = cls.ConvertAll<float>(t => t.Clip.start);
        var maxs = cls.ConvertAll<float>(t => t.Clip.end);

        mins.Sort();
        maxs.Sort();



        // Times are truncated to sixtieths before comparing, so a start of 5.0 and an end of 5.005
        // both give 300 and count as touching.
        int ratio = 60;
        int endCompare = (int)(current.Clip.end * ratio);
        float min = Player.CaptureMaxLength;
        mins.RemoveAll(t => (int)(t * ratio) < endCompare);
        if (mins.Count > 0)
        {
            min = Mathf.Min(mins.ToArray());
        }
        float max = 0;


        int startCompare = (int)(current.Clip.start * ratio);
        maxs.RemoveAll(t =>
        {
            if ((int)(t * ratio) > startCompare)
            {
                return true;
            }
            return false;
        });
        if (maxs.Count > 0)
        {
            max = Mathf.Max(maxs.ToArray());
        }

        // minTestTime is the latest end at or before the current start, 0 when none. maxTestTime
        // is the earliest start at or after the current end, CaptureMaxLength when none. With the
        // current clip at 5–8 among 1–4, 6–7 and 9–12, the bounds are 4 and 9, and the overlapping
        // 6–7 is ignored.
        minTestTime = max;
        maxTestTime = min;
    }

    internal float minTestTime;
    internal float maxTestTime;

    /// <summary>
    /// Clear all selection state, and restore gui parent
    /// </summary>
    public void ShutdownAndClear()
    {
        // Unlike UnEdit, it ignores BlockUnEditFrame and does not call onUnEdit on the clip being
        // cleared.
        gui.transform.SetParent(this.transform);
        ContentEditorHover.Editor.transform.SetParent(this.transform);
        ContentEditorHover.Editor.SetVisible(false);
        Selection.ClearSelect();
        OnSelectionStateChange();
        Selection.ClearSelect();
        Editor.SetDeactive();
    }

    /// <summary>
    /// Abort current selection.
    /// </summary>
    public void UnEdit()
    {
        if (Mathf.Abs(Time.frameCount - BlockUnEditFrame) < 3)
        {
            return;
        }
        gui.transform.SetParent(this.transform);
        ContentEditorHover.Editor.transform.SetParent(this.transform);
        ContentEditorHover.Editor.SetVisible(false);
        Selection.CurrentActive?.onUnEdit();
        Selection.ClearSelect();
        OnSelectionStateChange();
        Selection.ClearSelect();
        Editor.SetDeactive();
    }

    void OnSelectionStateChange()
    {
        gui.gameObject.SetActive(Selection.isSelected);
    }

    List<AABB.Object> Lay;

    /// <summary>
    /// from and to are anchored x positions of a drag; it returns true when the move is stopped,
    /// with position set to the nearest allowed value.
    /// </summary>
    bool testHit(float from, float to, out float position)
    {
        if (usingMinMaxTest == true)
        {
            return minMaxTestHit(from, to, out position);
        }

        position = to;

        // With Lay sorted by start, a move to the right stops at the first rect hit in that order.
        // A move to the left stops at the largest hit position, the nearest one on the left.
        Lay.Sort((a, b) =>
        {
            return a.start.CompareTo(b.start);
        });

        if (from < to)
        {
            for (int i = 0; i < Lay.Count; i++)
            {
                if (HitTest.TestHit(from, to, Lay[i], out position))
                {
                    return true;
                }
            }
        }
        else
        {
            var lls = new List<float>();
            for (int i = 0; i < Lay.Count; i++)
            {
                if (HitTest.TestHit(from, to, Lay[i], out float p))
                {
                    lls.Add(p);
                }
            }
            if (lls.Count > 0)
            {
                position = Mathf.Max(lls.ToArray());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works in time. A drag that starts outside [minTestTime, maxTestTime] is held at from, and a
    /// target strictly inside passes with false. Otherwise the target is clamped to the bound it
    /// crossed and converted back with (time + Offset) * Time2AnchoredPosition. With bounds 4–9, a
    /// start at 5 and a target at 10 give the position for 9.
    /// </summary>
    bool minMaxTestHit(float from, float to, out float position)
    {
        float ptime = Player.TimelineAnchorPositionToTime(from);
        float otime = Player.TimelineAnchorPositionToTime(to);

        float closest = ptime;

        if (ptime > maxTestTime || ptime < minTestTime)
        {
            position = from;
            return true;
        }

        if (otime <= minTestTime)
        {
            closest = minTestTime;
        }
        else if (otime >= maxTestTime)
        {
            closest = maxTestTime;
        }
        else
        {
            closest = otime;
            position = to;
            return false;
        }

        position = (closest + Player.Offset) * Player.Time2AnchoredPosition;
        return true;
    }

    /// <summary>
    /// Static entry to the shared instance, so Awake must have run.
    /// </summary>
    public static bool TestHit(float from, float to, out float position)
    {
        return singleton.testHit(from, to, out position);
    }

    public string[] listNotificationInterests()
    {
        return new string[]
        {
            "event-Force refresh time line"
        };
    }

    /// <summary>
    /// The one listed name is consumed without effect. Any other name marks the overlay dirty, so
    /// the next Update writes it back to the clip.
    /// </summary>
    public void HandleNotification(Notification notification)
    {
        string name = notification.name;
        switch (name)
        {
            case "event-Force refresh time line":
                break;
            default:
                this.isDirty = true;
                break;
        }
    }

    public void SendNotification(string name, object data)
    {
        Facade.instance.SendNotification(name, data);
    }

    public Vector2Int Size
    {
        get
        {
            return getGuiSize();
        }
    }

    /// <summary>
    /// Label box size for the cursor description, wider for the centre handle, which shows a range.
    /// </summary>
    Vector2Int getGuiSize()
    {
        switch (gui.DownState)
        {
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Left:
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Right:
                return new Vector2Int(140, 20);
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Center:
                return new Vector2Int(200, 20);
            case ContentEditorGUIHandles.ContentEditorGUIHandle.None:
            default:
                return new Vector2Int(100, 20);
        }
    }

    public void onGUI()
    {
        switch (gui.DownState)
        {
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Left:
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Right:
                GUILayout.Label(GetDescPointerRepresentTime(), normalText);
                break;
            case ContentEditorGUIHandles.ContentEditorGUIHandle.Center:
                GUILayout.Label(GetDescContentDetails(), normalText);
                break;
            case ContentEditorGUIHandles.ContentEditorGUIHandle.None:
            default:
                GUILayout.Label("NOTHING", normalText);
                break;
        }
    }

    /// <summary>
    /// The handle enum's zero value reads BeginPosition and every other value reads EndPosition.
    /// The result is shown as time with three decimals.
    /// </summary>
    private string GetDescPointerRepresentTime()
    {
        float px = 0;
        if (gui.DownState == 0)
        {
            px = gui.BeginPosition;
        }
        else
        {
            px = gui.EndPosition;
        }
        px = guiItempx2Time(px);
        return "时间" + px.ToString(float2StringFormat);
    }

    /// <summary>
    /// Turns an overlay x into time: px 200 with Pixel2Time 0.05 and Offset 1 gives 9.
    /// </summary>
    private float guiItempx2Time(float px)
    {
        return px * Player.Pixel2Time - Player.Offset;
    }

    private string GetDescContentDetails()
    {
        float x = guiItempx2Time(gui.BeginPosition);
        float y = guiItempx2Time(gui.EndPosition);
        return x.ToString(float2StringFormat) + "-" + y.ToString(float2StringFormat);
    }

    private GUIStyle normalText;

    /// <summary>
    /// Passes this to CursorDescription.Draw; DisableTextLabel passes null instead.
    /// </summary>
    public void EnableTextLabel()
    {
        CursorDescription.Draw(this);
    }

    public void DisableTextLabel()
    {
        CursorDescription.Draw(null);
    }

    /// <summary>
    /// Same flow as the nested editor's Delete: the clip is kept before UnEdit clears the
    /// selection.
    /// </summary>
    public bool Delete()
    {
        if (!Selection.isSelected) return false;
        var current = Selection.CurrentActive;
        UnEdit();
        current.Delete();
        return true;
    }

    public bool Copy()
    {
        return true;
    }

    public bool Paste()
    {
        return true;
    }

    /// <summary>
    /// Writes the overlay's rect into the clip before ending the edit, so SetDirty sees the new
    /// values.
    /// </summary>
    internal static void HoveredEndSaveData()
    {
        ContentEditor.singleton.UpdateClipProperty();
        ContentEditor.singleton.GuiDragEnd();
    }

    /// <summary>
    /// True for a click outside the view rect with pointer y above 180 and x left of the last 320
    /// pixels of the screen.
    /// </summary>
    internal static bool ClickCancelSelectArea()
    {
        if (VAEditor.PointerInViewRect == false)
        {
            if (UserInputUtility.Click)
            {
                if (UserInputUtility.MousePositionv2.y > 180)
                {
                    if (UserInputUtility.MousePositionv2.x < Screen.width - 320)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A null clip ends editing; a clip without Clip data is refused with a logged error.
    /// </summary>
    internal static void SetEdit(TimelineEditorable_Clip clip = null)
    {
        if (clip != null)
        {
            if (clip.Clip == null)
            {
                Debug.LogError(clip.name + " cannot be edit..");
                return;
            }
            TalbevikDebug.LogEditor("Edit:" + clip?.name, "black");
            ContentEditor.singleton.Edit(clip);
            return;
        }
        ContentEditor.singleton.UnEdit();
    }

    /// <summary>
    /// Forwards overlay clicks to the selected clip, if there is one.
    /// </summary>
    public static void OnEditorGuiClick()
    {
        print("single");
        singleton?.Selection.CurrentActive?.OnSelectedClick();
    }

    public static void OnEditorGuiDoubleClick()
    {
        print(singleton.Selection.CurrentActive.GetType().Name);
        singleton?.Selection.CurrentActive?.OnSelectedDoubleClick();
    }
}
