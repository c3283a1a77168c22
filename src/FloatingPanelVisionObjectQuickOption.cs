/*
 * Floating quick-action popup for any selected scene object. Start wires every action button and
 * registers the panel with Player, so Seek re-runs Show while the panel is visible and the button
 * states follow the timeline position. Show enables or hides buttons from the target's type, lock
 * flag and editor permissions, sets the hint and lock label, and positions the panel. It then has
 * the size driver refit the width to the buttons left active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;

public class FloatingPanelVisionObjectQuickOption : FloatingMenuPopupVision<SceneObjectMono>, IPlayableObject
{
    private static FloatingPanelVisionObjectQuickOption Instance => instance as FloatingPanelVisionObjectQuickOption;
    [SerializeField] private Button path, anim, flip, copy, lockObj, delete;
    [SerializeField] private Text hintText;
    [SerializeField] private Button rotateRole;
    [SerializeField] private Button dialog;

    private Text lockBtnTextComponent;
    private FloatingPanelSizeDriver sizeDriver;

    protected override void Start()
    {
        base.Start();
        path?.onClick.AddListener(tryEnablePathEditor);
        anim?.onClick.AddListener(tryEnableAnimateEditor);
        flip?.onClick.AddListener(tryFlipObject);
        copy.onClick.AddListener(tryCopyOjbect);
        dialog.onClick.AddListener(tryAddOrSelectDialog);
        lockObj.onClick.AddListener(tryLockObject);
        delete.onClick.AddListener(tryDeleteObject);
        rotateRole.onClick.AddListener(tryRotateObject);
        Player.RegisterObject(this);
    }

    protected override void Update()
    {
        base.Update();
        // Rechecked every frame so the button follows VAEditor.CanEditAnim while the panel stays
        // open.
        anim.interactable = VAEditor.CanEditAnim(activeObject);
    }

    public override void Show()
    {
        // Characters get the dialog button, and other objects get flip and copy instead. Copy also
        // needs the object unlocked and path editing unavailable.
        var isChara = activeObject is CharacterBehaviour;
        var locked = activeObject.Locked;
        path.interactable = VAEditor.CanEditPath(activeObject);
        anim.interactable = VAEditor.CanEditAnim(activeObject);
        dialog.interactable = VAEditor.CanEditDialog(activeObject);
        dialog.gameObject.SetActive(isChara);
        flip.interactable = (activeObject is CanvasLayerBehaviour) && !locked;
        flip.gameObject.SetActive(!isChara);
        delete.interactable = !activeObject.Locked;
        copy.interactable = !locked && !path.interactable;
        copy.gameObject.SetActive(!isChara);
        hintText.text = $"{getActiveContentTypePrefix()}: {activeObject.name}";

        UpdateLockedString();
        updatePanelLocation();
        base.Show();
        // The driver is looked up lazily and refit after the buttons change active state, because
        // it only sums contents that are active in the hierarchy.
        if (!sizeDriver)
            sizeDriver = GetComponent<FloatingPanelSizeDriver>();
        sizeDriver?.SetDirty();
    }

    /// <summary>
    /// Chooses the hint prefix by type: character text, canvas layer text, or the generic object
    /// text for anything else, including null.
    /// </summary>
    private object getActiveContentTypePrefix()
    {
        if (activeObject != null)
        {
            if (activeObject is CharacterBehaviour)
                return "角色";
            if (activeObject is CanvasLayerBehaviour)
                return "画布";
        }
        return "对象";
    }

    private void UpdateLockedString()
    {
        // The label component is cached on first use, and nothing happens if the lock button has
        // no Text child.
        if (!lockBtnTextComponent)
            lockBtnTextComponent = lockObj.GetComponentInChildren<Text>();
        if (lockBtnTextComponent)
            lockBtnTextComponent.text = GetObjectLockString();
    }

    private string GetObjectLockString()
    {
        return !activeObject.Locked ? "锁定" : "解锁";
    }

    private void tryDeleteObject()
    {
        VAEditor.Editor.MainEditor.Delete();
    }
    private void tryLockObject()
    {
        activeObject.Locked = !activeObject.Locked;
    }
    /// <summary>
    /// Copy then paste in one click, which duplicates the selection.
    /// </summary>
    private void tryCopyOjbect()
    {
        VAEditor.Editor.SendCopyCmd();
        VAEditor.Editor.SendPasteCmd();
    }
    /// <summary>
    /// Only characters rotate. The callback records the rotation before and after facing the chosen
    /// forward direction and passes both to makeRotateAtThisTime.
    /// </summary>
    private void tryRotateObject()
    {
        if (activeObject is CharacterBehaviour ctrl)
        {
            PathEditorRotateRole.Enable(ctrl.transform, () =>
            {
                var start = ctrl.transform.rotation;
                ctrl.transform.forward = PathEditorRotateRole.Forward();
                var end = ctrl.transform.rotation;
                ctrl.makeRotateAtThisTime(start, end);
            });
        }
    }
    private void tryFlipObject()
    {
        TalbevikDebug.NotImplementedException();
    }
    /// <summary>
    /// The dialog button is shown only for characters, so the cast expects a CharacterBehaviour.
    /// </summary>
    private void tryAddOrSelectDialog()
    {
        (activeObject as CharacterBehaviour).ReferenceTimeline.AddDialogThisTime();
    }
    /// <summary>
    /// Characters renew their motion at the current time, 3D scene objects open the animation
    /// script selector, and any other type does nothing.
    /// </summary>
    private void tryEnableAnimateEditor()
    {
        if (activeObject is CharacterBehaviour ctrl)
        {
            ctrl.ReferenceTimeline.RenewMotionAtThisTime();
            return;
        }
        if (activeObject is NormalSceneObject3D object3D)
        {
            VisionAnimateScriptCenter.OpenAnimateSelector(object3D);
            return;
        }
    }
    private void tryEnablePathEditor()
    {
        TalbevikDebug.LogEditor("try enable patheditor called");
        (activeObject as CharacterBehaviour).ReferenceTimeline.EnablePathEdit();
    }
    /// <summary>
    /// Called through the Player registration, and it refreshes only when the panel is active in
    /// the hierarchy.
    /// </summary>
    public void Seek(float time)
    {
        if ((gameObject.activeInHierarchy))
        {
            Show();
        }
    }
    public void Prepare()
    {
    }
    public void QuitPlay()
    {
    }
}
