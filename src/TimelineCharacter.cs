/*
 * Binds one CharacterBehaviour to a timeline row made of sub-tracks (main, motion, second motion,
 * transforms, dialog, blinks) and passes edits, clicks and redraws on to them. Start registers the
 * row with the Facade as a mediator and with the Player. SetController then attaches the
 * character, destroys the optional tracks whose modules it lacks, and marks the row dirty. Every
 * edit goes through SetDirty, which flushes the character at once and leaves the track rebuild to
 * the next Update. FixedUpdate keeps the background's selection and interactable state matched to
 * the editor selection and the character's lock.
 */
using TalbevikCor.MVC.Patterns;
using Notification = TalbevikCor.MVC.Patterns.Notification;
using System;
using System.Collections.Generic;
using TalbevikCor.MVC.Core;
using UnityEngine;
using TalbevikCor.MVC.Interfaces;
using System.Linq;
using UnityEngine.UI;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;
using Vision.MovieDirector.Role;

/*
 TimelineCharacter
 该脚本作为单个角色对象的轨道控制脚本被挂载在角色轨道上。
 在运行起，该脚本绑定（处理命令输入输出）对应的角色以完成对角色的运行控制和轨道UI刷新。

     */
public class TimelineCharacter : TimeLineGUISample,IMediator, IObserver, INotifier, IPlayableObject
{
    // 主轨道
    [SerializeField]
    TimelineCharacter_Main main = null;
    // 动作轨
    [SerializeField]
    TimelineCharacter_Motions motion = null;
    // 动作2（持续触发）
    [SerializeField]
    TimelineCharacter_MotionSecond motion_sec = null;
    // 变换轨
    [SerializeField]
    TimelineCharacter_Transforms trans = null;
    // 对话轨
    [SerializeField]
    TimelineCharacter_Dialog dialog = null;
    /// <summary>
    /// Like motion_sec, this field is set to null by CheckTimelineModule when the character lacks
    /// the matching module, so the code below tests it before use.
    /// </summary>
    [SerializeField]
    TimelineCharacter_ blinks = null;
    /// <summary>
    /// True only when the editor's active object is this row's character GameObject. It is false
    /// when nothing is selected.
    /// </summary>
    public bool isSelected
    {
        get
        {
            var cur = VAEditor.RuntimeEditor_BT.Selection.activeObject;
            if (cur)
            {
                return cur == Ctrl?.gameObject;
            }
            return false;
        }
    }
    [SerializeField]
    internal Button expandButton = null;
    /// <summary>
    /// Set by SetController. FixedUpdate, SetDirty and the click handlers dereference it without a
    /// check, so it has to be assigned before they run.
    /// </summary>
    internal CharacterBehaviour Ctrl = null;
    [SerializeField]
    private InputField characterNameField = null;

    /// <summary>
    /// has it changed
    /// </summary>
    private bool isDirty = false;

    private void Start()
    {
        characterNameField.contentType = InputField.ContentType.Standard;
        characterNameField.characterLimit = 64;

        expandButton.onClick.AddListener(expandChannels);
        // Built from the GameObject's name as it is when Start runs.
        mediatorName = "timeline_character " + name;

        Facade.instance.RegisterMediator(this);
        characterNameField.onEndEdit.AddListener(changeCharacterName);

        Player.RegisterObject(this);
    }

    private void Update()
    {
        if (isDirty)
        {
            isDirty = false;
            Refresh();
        }
    }

    private void FixedUpdate()
    {
        // Compares first so that SetSelected is called only when the state actually differs.
        if (BackGround.Selected != isSelected)
        {
            BackGround.SetSelected(isSelected);
        }

        // Equality means the two are out of step. For example, Locked true and Interactable true
        // gives Interactable = false.
        if (Interactable == Ctrl.Locked)
        {
            Interactable = !Ctrl.Locked;
        }
    }

    internal void dialogClickThisTime()
    {
        dialog.MakeClick(Player.Time.time);
    }

    public TimelineCharacter_Dialog GetDialogTimeline()
    {
        return dialog;
    }

    public override void RedrawContent(ClipRange clip)
    {
        // Only motion clips and motivate clips are routed. Any other clip type logs an error and
        // nothing is redrawn.
        if (clip is CharacterMotion)
        {
            motion.RedrawContent(clip);
        }
        else if (clip is CharacterMotivate)
        {
            trans.RedrawContent(clip);
        }
        else
        {
            Debug.LogError("an error.");
        }
    }

    /// <summary>
    /// 选中
    /// </summary>
    public void MarkAsSelected(bool v = true)
    {
        // Passing false does nothing. It does not deselect.
        if (v)
        {
            Select();
        }
    }

    /// <summary>
    /// 修改角色名称
    /// </summary>
    /// <param name="arg0"></param>
    private void changeCharacterName(string arg0)
    {
        Ctrl.SetName(arg0, false);

        // Marks the row dirty so the next Update rewrites the name field from Ctrl.name.
        SetDirty();
    }

    /// <summary>
    /// 开启轨迹编辑
    /// </summary>
    internal void EnablePathEdit()
    {
        trans.ActiveEdit();
    }

    protected override void SetBackgroundClear()
    {
        BackGround.SetInteractable(true);
    }

    protected override void SetBackgroundGrey()
    {
        BackGround.SetInteractable(false);
    }

    /// <summary>
    /// 将该对象选中
    /// </summary>
    public void Select()
    {
        VAEditor.Select(Ctrl.gameObject);
    }

    internal void Delete(TimelineCharacter_Clip clip)
    {
        // Closes the content editor before the clip is recycled into its track.
        ContentEditor.Singleton.UnEdit();

        matchTimeline(clip).Recycle(clip);

        SetDirty();
    }

    /// <summary>
    /// The checks run in this order and the first match wins. An unrecognised clip type returns
    /// null.
    /// </summary>
    private TimelineCharacter_ matchTimeline(TimelineCharacter_Clip clip)
    {
        if (clip is TimelineCharacter_MotionSecondClip) { return motion_sec; }
        if (clip is TimelineCharacter_DialogClip) { return dialog; }
        if (clip is TimelineCharacter_MotionsClip) { return motion; }
        if (clip is TimelineCharacter_TransformsClip) { return trans; }
        if (clip is TimelineCharacter_MotionsBlinkClip) { return blinks; }
        return null;
    }

    /// <summary>
    /// 打开动作编辑器
    /// </summary>
    /// <param name="reference">加入的动作参考动作，为空时不处理</param>
    internal void ActiveMotionView(CharacterMotion reference)
    {
        motion.ActiveMotionView(reference);
    }

    internal void RenewMotionAtThisTime()
    {
        // Uses the player's current playhead time as the position for the new or changed motion.
        float time = Player.Time.time;
        motion.ChangeMotionOrCreateNewAt(time);
    }

    internal void AddSecondMotion()
    {
        motion_sec.AddOrEditMotion();
    }

    internal void AddDialogThisTime()
    {
        dialog.AddOrEditContent();
    }

    public override void SendEveryClickMessage()
    {
        // A locked character ignores clicks. The main track is excluded from click forwarding.
        if (Ctrl.Locked) { return; }

        enumerateTimeline(t => t.SendEveryClickMessage(), false);
    }
    public override void SendSingleClickMessage()
    {
        if (Ctrl.Locked) { return; }

        enumerateTimeline(t => t.SendClickMessage(), false);
    }
    public override void SendDoubleClickMessage()
    {
        if (Ctrl.Locked) { return; }

        enumerateTimeline(i => i.SendDoubleClickMessage(), false);
    }

    /// <summary>
    /// Visits tracks in a fixed order: trans, motion, dialog, then motion_sec and blinks when they
    /// still exist (Unity's object bool test), and main last unless containsMain is false.
    /// </summary>
    private void enumerateTimeline(Action<TimelineCharacter_> caller, bool containsMain = true)
    {
        if (caller != null) { caller(trans); }
        if (caller != null) { caller(motion); }
        if (caller != null) { caller(dialog); }
        if (motion_sec && caller != null) { caller(motion_sec); }
        if (blinks && caller != null) { caller(blinks); }

        if (containsMain && caller != null) { caller(main); }
    }

    /// <summary>
    /// Only the main, motion and transform tracks contribute clips. Dialog, second-motion and blink
    /// clips are not listed.
    /// </summary>
    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        List<TimelineEditorable_Clip> clips = new List<TimelineEditorable_Clip>( main.getClips() );
        clips.AddRange(motion.getClips());
        clips.AddRange(trans.getClips());

        return clips;
    }
    private bool isExpand = true;
    private void expandChannels()
    {
        isExpand = !isExpand;
        expandStateChanged();
    }

    private void expandStateChanged()
    {
        RectTransform rect = transform as RectTransform;
        enumerateTimeline(t => t.gameObject.SetActive(isExpand), false);

        Vector2 size = rect.sizeDelta;
        // With both optional tracks present the height is 113+28+28 = 169. With one it is 141,
        // with neither 113, and collapsed it is 31. The expand button rotates 90 degrees when
        // collapsed.
        float h_prop = 113 + (motion_sec ? 28 : 0)+ (blinks ? 28 : 0);
        size.y = isExpand ? h_prop : 31;
        rect.sizeDelta = size;

        Vector3 angle = Vector3.zero;
        angle.z = isExpand ? 0 : 90;

        expandButton.transform.localEulerAngles = angle;
    }

    public string mediatorName { get; set; } = "";

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        // Any exception from deactivating, including on an already-destroyed object, is swallowed.
        try
        {
            if(gameObject != null) gameObject?.SetActive(false);
        }
        catch (MissingReferenceException) { }
        catch (Exception) { }
    }

    internal override void Flush()
    {
        Ctrl.Flush();
    }

    public TimelineEditorable_Clip GetTransformClip(Predicate<TimelineEditorable_Clip> predicate)
    {
        // ToArray never returns null, so the result is the first transform clip matching the
        // predicate, or null when none match.
        var clips = 
            trans.getClips()
            .Where(clip => predicate(clip))
            .ToArray();
        if(clips != null && clips.Length > 0)
        {
            return clips[0];
        }

        return null;
    }

    public void Seek(float time)
    {
    }

    public void Prepare()
    {
    }

    public void QuitPlay()
    {
    }

    internal void Refresh()
    {
        // Without a controller the row logs an error and leaves the tracks as they are.
        if (!Ctrl)
        {
            Debug.LogError("Ctrl is null");
            return;
        }
        characterNameField.text = Ctrl.name;
        // Every track, main included, is cleared before any is redrawn.
        enumerateTimeline(t => t.Clear());
        enumerateTimeline(t => t.Redraw(Ctrl));

        Seek(Player.Time.time);
    }

    /// <summary>
    /// Rebuilds only the motion track. It does not touch isDirty or flush the character.
    /// </summary>
    private void RefreshMotion()
    {
        motion.Clear();
        motion.Redraw(Ctrl);
    }

    internal void MotionTimelineDirty()
    {
        RefreshMotion();
    }

    internal void SetController(CharacterBehaviour ctrl)
    {
        // Ctrl must be assigned first, because CheckTimelineModule and ClearTimelineDetail both
        // read it.
        Ctrl = ctrl;
        CheckTimelineModule(ctrl);
        ctrl.ReferenceTimeline = this;

        ClearTimelineDetail();
    }

    /// <summary>
    /// Renames the GameObject after the character, shows the name, and schedules a full redraw.
    /// </summary>
    private void ClearTimelineDetail()
    {
        name = "charater_" + Ctrl.name;
        characterNameField.text = Ctrl.name;

        SetDirty();
    }
    private void CheckTimelineModule(CharacterBehaviour ctrl)
    {
        // Destroys an optional track whose character module is missing and nulls the field, so
        // enumeration and the height calculation skip it. The height is then recomputed.
        if(ctrl.GetModule<CharacterSpeakOrder>() == null)
        {
            Destroy(motion_sec.gameObject);
            motion_sec = null;
        }
        if(ctrl.GetModule<CharacterBlink>() == null)
        {
            Destroy(blinks.gameObject);
            blinks = null;
        }
        expandStateChanged();
    }

    public void ChangeMotionClip(TimelineCharacter_MotionsClip clip)
    {
        motion.ChangeMotion(clip);
    }

    public string[] listNotificationInterests()
    {
        // The only notification name this mediator subscribes to.
        return new string[] { "event-Force refresh time line" };
    }

    public void HandleNotification(Notification notification)
    {
        // Every delivered notification marks the row dirty, whatever its name or data.
        SetDirty();
    }

    internal void SetDirty()
    {
        isDirty = true;
        // The character is flushed immediately, while the track redraw waits for Update.
        Ctrl.Flush();
    }

    public void SendNotification(string name, object data = null)
    {
        Facade.instance.SendNotification(name, data);
    }

    internal void AddMotion(string activeMotion)
    {
        motion.AddMotion(activeMotion);

        SetDirty();
    }

    internal void Trans_UpdateAlreadyDisplayDelta()
    {
        trans.UpdateAlreadyDisplayDelta();
    }

    internal void Trans_MarkAgentSelect(RoleNaviPathKey key)
    {
        trans.MarkAgentSelect(key);
    }

    internal ClipRange[] GetRanges()
    {
        // Transform ranges come first, followed by motion ranges.
        List<ClipRange> head = trans.GetClipRanges();
        List<CharacterMotion> move = motion.GetMotions();

        List<ClipRange> all = new List<ClipRange>();
        all.AddRange(head);
        all.AddRange(move);
        return all.ToArray();
    }

    internal void SetMotionStart(float time)
    {
        motion.SetRepresentTime(time);
    }

    internal void UpdateTransformDataAt(float time, Transform transform)
    {
        trans.UpdateTransformDataAt(time, transform);
    }

    internal void lockStateChanged()
    {
        // Applies the lock state at once instead of waiting for the next FixedUpdate check.
        Interactable = !Ctrl.Locked;
    }
}
