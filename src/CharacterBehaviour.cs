/*
 * Binds one scene character to its VisionFileCharacter data and drives it through feature modules.
 * Each module is a CharacterBehaviourComponent stored in modules, keyed by the clip-range type it
 * edits. initRoleModules must run first: it stores the file, applies its scale and creates the
 * transform, motion and dialog modules. TellReferenceData then relies on the motion module, adds
 * speaking and blink modules only when the character's features ask for them, and passes the
 * character data to the modules. Prepare, QuitPlay and Seek go to every registered module, while
 * selection, lock and properties-panel hooks go to editor tools and the timeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battlehub.RTCommon;
using TalbevikCor.Unity.Common;
using Evravel.Data.Character;
using UnityEngine;
using UnityEngine.Events;
using Vision.MovieDirector;
using v3dCharacter.Character;
using CharAnimation = Evravel.Data.Character.AnimationClipInfo;
public class CharacterBehaviour : AnimatableSceneObjectBehaviour {

    public TimelineCharacter ReferenceTimeline { get; internal set; }

    VisionFileCharacter referenceFile;
    public const float CHARACTER_MOVE_BASE_SPEED = 2f;
    CharacterMotionBehaviour animCtrl;
    CharacterTransformBehaviour transCtrl;
    CharacterDialogBehaviour dialogCtrl;
    CharacterSpeakingBehaviour speakCtrl;
    CharacterEmotionBehaviour blinkCtrl;

    public VisionFileCharacter ReferenceFile {
        get { return referenceFile; }
    }

    public CharacterMotionBehaviour AnimCtrl {
        get { return animCtrl; }
    }

    public CharacterTransformBehaviour TransCtrl {
        get { return transCtrl; }
    }

    /// <summary>
    /// Each module is fetched through PrepareComponent and fed the file before it is registered.
    /// Dictionary.Add throws on a repeated key, so a second call on the same character throws.
    /// </summary>
    internal void initRoleModules(VisionFileCharacter file) {
        this.referenceFile = file;
        this.ReferenceFile.Role = this;
        initCharacterEssential();
        transCtrl = PrepareComponent<CharacterTransformBehaviour>();
        transCtrl.ApplySourceFile(file);
        // The key must be the T of the component's CharacterBehaviourComponent<T>, because
        // GetModule<T> looks the module up by typeof(T) and casts it.
        modules.Add(typeof(CharacterMotivate), transCtrl);

        animCtrl = PrepareComponent<CharacterMotionBehaviour>();
        animCtrl.ApplySourceFile(file);
        modules.Add(typeof(CharacterMotion), animCtrl);

        dialogCtrl = PrepareComponent<CharacterDialogBehaviour>();
        dialogCtrl.ApplySourceFile(file);
        modules.Add(typeof(CharacterDialogContent), dialogCtrl);
    }

    private Dictionary<Type, CharacterBehaviourComponent> modules = new Dictionary<Type, CharacterBehaviourComponent>();
    public Dictionary<Type, CharacterBehaviourComponent> Modules {
        get { return this.modules; }
    }

    /// <summary>
    /// Stores the pose as the file's default and applies it at once through the transform module.
    /// </summary>
    internal void SetDefaultTransform(Vector3 position, Quaternion rotation) {
        referenceFile.position = position;
        referenceFile.rotation = rotation;
        TransCtrl.Flash(position, rotation);
    }

    [Obsolete("call it after tellReference",true)]
    internal void SetDataSource(VisionCharacter data) {

    }

    /// <summary>
    /// The null-conditional calls skip modules that were never created; for example, blinkCtrl
    /// stays null when the character lacks the blink feature.
    /// </summary>
    private void setDataSource(VisionCharacter data) {
        this.characterData = data;
        animCtrl?.Init(data);
        blinkCtrl?.Init(data);
        speakCtrl?.Init(data);
    }

    private T PrepareComponent<T>() where T : CharacterBehaviourComponent {
        var com = VisionHelper.RawComponent<T>(this);
        com.Init(this);
        return com;
    }

    public CharacterBehaviourComponent[] GetModules() {
        return modules.Values.ToArray();
    }

    /// <summary>
    /// Returns null both when no module is registered for T and when the stored module is not a
    /// CharacterBehaviourComponent&lt;T&gt;.
    /// </summary>
    public CharacterBehaviourComponent<T> GetModule<T>() where T : CharacterClipRange {
        var t = typeof(T);
        if (modules.ContainsKey(t)) {
            return modules[t] as CharacterBehaviourComponent<T>;
        }
        return null;
    }

    /// <summary>
    /// Uniform scale from the file; for example, Scale 1.5 gives (1.5, 1.5, 1.5).
    /// </summary>
    void initCharacterEssential() {
        this.transform.localScale = referenceFile.Scale * Vector3.one;
    }

    internal List<T> Get<T>() where T : CharacterClipRange {
        var mod = this.GetModule<T>();
        if (mod) {
            return mod.GetList();
        }
        return null;
    }

    public override void Prepare() {
        foreach (var item in modules) {
            item.Value.Prepare();
        }
    }

    public override void QuitPlay() {
        foreach (var item in modules) {
            item.Value.QuitPlay();
        }
    }

    public override void Seek(float time) {
        foreach (var item in modules) {
            item.Value.Seek(time);
        }
    }

    internal CharAnimation GetAnimation(string activeMotion) {
        return AnimCtrl.GetAnimation(activeMotion);
    }

    /// <summary>
    /// The live pose is copied back as the default position and rotation only when the transform
    /// module has no keyframes; otherwise the path owns the pose. Scale is always copied, then the
    /// file version is pushed.
    /// </summary>
    protected override void transformDataChagned() {
        if (transCtrl.GetList().Count == 0) {
            referenceFile.position = this.transform.position;
            referenceFile.rotation = this.transform.rotation;
        }
        referenceFile.Scale = GetScale();
        referenceFile.PushVersion();
    }

    public Animator GetAnimator() {
        return anim;
    }

    CharacterBodyFollowCanvas m_Canvas;

    public CharacterBodyFollowCanvas  Canvas {
        get { return m_Canvas; }
    }

    Animator anim;
    Vector3 origin;

    /// <summary>
    /// The canvas component's own Start runs later, so the SetCharacter call here happens before
    /// that Start checks Role.
    /// </summary>
    protected override void Start() {
        base.Start();
        if (Selected == null) {
            Selected = new ExposeToEditorUnityEvent();
        }
        Selected.AddListener(onCharSelected);
        m_Canvas = this.gameObject.AddComponent<CharacterBodyFollowCanvas>();
        m_Canvas.SetCharacter(this);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Only an object flagged MarkAsDestroyed removes its file from the parent.
        if (this.MarkAsDestroyed) {
            this.ReferenceFile.parent.Remove(this.ReferenceFile);
        }
    }
    bool isPropertiesManager;
    VisionCharacter characterData;

    /// <summary>
    /// Runs only while the properties panel is open, per the flag that OnPropertiesPanelActive sets
    /// and OnPropertiesPanelDeactive clears.
    /// </summary>
    private void Update() {
        if (isPropertiesManager) {
            UpdatePropertiesIfItNeeded();
        }
    }

    private void OnDisable() {
        ReferenceTimeline?.Disable();
    }

    private void OnEnable() {
        ReferenceTimeline?.Enable();
    }

    private void onCharSelected(ExposeToEditor arg0) {
        VAEditor.Editor.OnActiveTools(EditorHandle.Handle);
    }

    internal void makeRotateAtThisTime(Quaternion from, Quaternion to) {
        TransCtrl.AddRotate(Player.Time.time, from, to);
    }

    /// <summary>
    /// A destroyed character detaches its file from the parent if the file is still there; a live
    /// one flushes its file.
    /// </summary>
    internal void Flush() {
        if (MarkAsDestroyed) {
            if (referenceFile.parent.Contains(referenceFile)) {
                ReferenceFile.parent.Remove(ReferenceFile);
                return;
            }
        } else {
            ReferenceFile.Flush(null);
        }
    }

    internal void SetData(CharacterDataObject charData) {
        ReferenceFile.SetCharData(charData);
    }

    /// <summary>
    /// Re-seeks the timeline at the current time so the shown transform matches the keyframes.
    /// </summary>
    public override void TransformDirty() {
        ReferenceTimeline.Seek(Player.Time.time);
    }

    internal void CheckAnimateForNavi(CharacterMotivate nav, Action callback) {
        AnimCtrl.CheckAnimateForNavi(nav, callback);
    }

    internal void DoString() {
        DoString(animCtrl.GetDefaultMotion());
    }

    /// <summary>
    /// Falls back to GetComponent when animCtrl is unset, so this can run before initRoleModules.
    /// </summary>
    public void PlayState(string stateName) {
        if (!animCtrl) {
            animCtrl = this.GetComponent<CharacterMotionBehaviour>();
        }
        AnimCtrl.PlayState(stateName);
    }

    private void DoString(string trigger) {
        if (!animCtrl) {
            animCtrl = this.GetComponent<CharacterMotionBehaviour>();
        }
        AnimCtrl.DoString(trigger);
    }

    IProperty[] actived;
    /// <summary>
    /// The first button depends on alradyHasMotion: replace the motion via ChangeAnimateAtTime, or
    /// insert one at the current time via AddMotionClick. The default-motion button is always
    /// added, and the array is kept in actived.
    /// </summary>
    public override IProperty[] GetProperties() {
        List<IProperty> lst = new List<IProperty>();
        if (AnimCtrl.alradyHasMotion()) {
            lst.Add(new GaldaNix_Button(AnimCtrl.ChangeAnimateAtTime) { FieldName = "替换动画", ButtonText = "替换当前动画" });
        } else {
            lst.Add(new GaldaNix_Button(AddMotionClick) { FieldName = "添加动画", ButtonText = "当前时间插入" });
        }
        lst.Add(new GaldaNix_Button(ChangeDefaultAnimate) { FieldName = "默认设置", ButtonText = "设置待机时候默认动画" });
        actived = lst.ToArray();
        return actived;
    }

    private void UpdatePropertiesIfItNeeded() {

    }

    public override void OnPropertiesPanelActive() {
        isPropertiesManager = true;
    }

    public override void OnPropertiesPanelDeactive() {
        isPropertiesManager = false;
    }

    /// <summary>
    /// Opens the animation picker with the current default preselected; the choice is written back
    /// through ReferenceFile.SetBaseMotion.
    /// </summary>
    private void ChangeDefaultAnimate() {
        VAEditor.CharAnimationsWindow.RenewAnimate(this, ReferenceFile.SetBaseMotion, animCtrl.GetDefaultMotion());
    }

    /// <summary>
    /// Marks the motion start at the current time first, then opens the picker with no callback and
    /// no preselection.
    /// </summary>
    private void AddMotionClick() {
        ReferenceTimeline.SetMotionStart(Player.Time.time);

        VAEditor.CharAnimationsWindow.RenewAnimate(this, null, "");
    }

    public void AddMotion(string motion) {
        ReferenceTimeline.AddMotion(motion);
    }

    internal override VisionFile GetConfigFile() {
        return ReferenceFile;
    }

    internal void SeekDefaultPosition() {
        TransCtrl.Flash(referenceFile.position, referenceFile.rotation);
    }

    internal void RestoreHumanScale() {
        this.transform.localScale = Vector3.one * referenceFile.Scale;
    }

    internal void UpdateRoleData(float time, Transform target) {
        transCtrl.UpdateRoleData(time, target);
    }

    /// <summary>
    /// Drag-move editing is added only when the character is unlocked and the transform module
    /// allows dragging, and it is removed otherwise.
    /// </summary>
    public override void OnSelect() {
        base.OnSelect();
        VAEditor.Editor.OnActiveTools(EditorHandle.Handle);
        if (!Locked && transCtrl.CanDragMovePosition()) {
            VisionEditor.Editor.AddEditor(Editor3D_ObjectDragMove.Editor);
        } else {
            VisionEditor.Editor.RemoveEditor(Editor3D_ObjectDragMove.Editor);
        }
        CharacterNaviPathPreview.ActivePreview(this);

        TimelineGUIManager.SetFocus(ReferenceTimeline);
    }

    protected override void onLockedStateChanged() {
        ReferenceTimeline.lockStateChanged();
    }

    /// <summary>
    /// Starts a replace-drag; when it ends, onDragPlaceFinished hands the new position to the
    /// transform module.
    /// </summary>
    internal void OnCharItemLongPress() {
        VisionModelDragMove.EnableReplace(this);
        VisionModelDragMove.SignFinishedCallback(onDragPlaceFinished);
    }

    private void onDragPlaceFinished() {
        transCtrl.AsignNewPosition();
    }

    internal void SetOptions(CharacterOptions activeOptions) {
        CharacterObjectHelper.UpdateOptions(this, activeOptions);
        ReferenceFile.SetActiveOption(activeOptions);
    }

    /// <summary>
    /// 不要直接调用
    /// </summary>
    internal void TellReferenceData(ResourceContentCharacter reference) {
        // Needs initRoleModules first, since animCtrl is dereferenced here. Empty features are
        // filled from detected animation features before the advance_Speaking and advance_Blink
        // checks, so those checks see them.
        Source = reference;
        ReferenceFile.SetSource(reference.Source);
        ReferenceFile.SetReferenceHash(reference.hash);
        if (Source.CharacterData.EmptyFeatures) {
            Source.CharacterData.Features = animCtrl.TestAnimateFeatures().ToArray();
        }

        if (Source.CharacterData.advance_Speaking) {
            this.speakCtrl = PrepareComponent<CharacterSpeakingBehaviour>();
            speakCtrl.ApplySourceFile(this.ReferenceFile);
            modules.Add(typeof(CharacterSpeakOrder), speakCtrl);
        }
        if (Source.CharacterData.advance_Blink) {
            this.blinkCtrl = PrepareComponent<CharacterEmotionBehaviour>();
            blinkCtrl.ApplySourceFile(this.ReferenceFile);
            modules.Add(typeof(CharacterBlink), blinkCtrl);
        }
        animCtrl.ReloadAnimatoinStates(reference);
        // A null animationInfos list yields an empty array of conditions.
        Motions = (reference.animationInfos ?? new List<AnimationStateInfo>()).Select(s => s.condition).ToArray();
        // Runs last so that the optional modules created above also receive Init with the
        // character data.
        setDataSource(reference.CharacterData);
    }

    private ResourceContentCharacter Source;


    public CharacterMotivate GetPathData(float time) {
        return transCtrl.GetPathData(time);
    }

}
