/*
 * Defines the base component for editor 3D scene objects and the logical tree that links them.
 * SceneObject.Add back-links the component's scene object and moves the component under the
 * owner's Root, as the 2D tree does. On Start a SceneObjectMono adds mesh colliders, builds its
 * transform property and registers with the editor, and on destroy it unregisters. It exposes
 * position, rotation and scale to transform tools and drives a selection outline through
 * SceneObjectSecetion, which keeps one outline register per child renderer. invisibleSceneObject
 * is the hidden 3D root, which cannot be locked and reports empty bounds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using UnityEngine;
using UnityEngine.EventSystems;
using Vision.MovieDirector;
using Vision.RRRP;

public abstract class SceneObject
{
    private List<SceneObject> m_Childs;

    public List<SceneObject> Children => m_Childs;

    public SceneObjectMono Root;

    public SceneObject() : base()
    {
        m_Childs = new List<SceneObject>();
    }

    internal void Add(SceneObjectMono obj)
    {
        var origin = obj.sceneObject;
        origin.Root = obj;
        if (Root)
        {
            obj.transform.SetParent(Root.transform);
        }
        m_Childs.Add(origin);
    }
}

public abstract class SceneObjectMono : Battlehub.RTCommon.ExposeToEditor, IPropertiesProvider, ITransformTarget
{
    /// <summary>
    /// A new id is generated for each instance when it is created.
    /// </summary>
    public string guid { get; protected set; } = UidGenerator.GetId();
    public VisionObjectTag Tag;

    /// <summary>
    /// True only when the runtime editor's active GameObject is this one; false when the editor or
    /// its selection is absent.
    /// </summary>
    public bool isSelected => VAEditor.RuntimeEditor_BT?.Selection?.activeGameObject == gameObject;

    private SceneObjectSecetion selectionOutline;

    internal SceneObject sceneObject = null;

    internal abstract VisionFile GetConfigFile();

    public virtual string PannelIdentity => $"({name}){ToString()}";

    public Vector3 Position { get => transform.position; set => transform.position = value; }
    public Quaternion Rotation { get => transform.rotation; set => transform.rotation = value; }

    private bool objectLocked = false;
    /// <summary>
    /// Every set calls onLockedStateChanged, even when the value does not change.
    /// </summary>
    public virtual bool Locked { get => objectLocked; set { objectLocked = value; onLockedStateChanged(); } }

    protected virtual void onLockedStateChanged()
    {

    }

    /// <summary>
    /// Colliders and the transform property are set up before the editor receives the object.
    /// </summary>
    protected virtual void Start()
    {
        TryFixColliders();
        CheckTransformData();
        VAEditor.Editor.Add(this);
    }

    GaldaNix_Transform Property_Transform = null;



    protected virtual void OnDestroy()
    {
        // The hidden root is skipped: its component is disabled at setup, so Start, which
        // registers, does not run for it. A null reference during removal is swallowed.
        if (this is invisibleSceneObject)
            return;

        try
        {
            var editor = VAEditor.Editor;
            if (editor)
                editor.Remove(this);
        }
        catch (NullReferenceException ignored) { }
    }

    /// <summary>
    /// selectionOutline must already exist; updateOutlineState creates it on first selection.
    /// </summary>
    public void SetOutlineVisible(bool visible)
    {
        if (visible)
            selectionOutline.ActiveOutline();
        else
            selectionOutline.DeactiveOutline();
    }

    public virtual void OnSaveFlush()
    {
        TalbevikDebug.LogEditor("OnSaveFlush");
    }

    void CheckTransformData() {
        if (Property_Transform == null)
            Property_Transform = new GaldaNix_Transform() { Value = transform };
    }

    /// <summary>
    /// Skinned renderers are skipped; every other renderer without a collider on its own object
    /// gets a MeshCollider.
    /// </summary>
    private void TryFixColliders()
    {
        var renderers = transform.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            if (renderer is SkinnedMeshRenderer)
                continue;

            if(renderer)
                if(!renderer.GetComponent<Collider>())
                    renderer.gameObject.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// Dispatches to the destroyed or restored hook according to the current MarkAsDestroyed value.
    /// </summary>
    internal virtual void OnDestroyedStatusChange()
    {
        if (MarkAsDestroyed) {
            onMarkAsDetroyed();
        }
        else
        {
            onMarkAsRestore();
        }
    }

    protected virtual void onMarkAsDetroyed()
    {
        TalbevikDebug.LogEditor("onMarkAsDetroyed (NOT HANDLE)", TalbevikDebugLogType.Warming_1);
    }

    protected virtual void onMarkAsRestore()
    {
        TalbevikDebug.LogEditor("onMarkAsRestore (NOT HANDLE)", TalbevikDebugLogType.Warming_1);
    }

    public virtual void OnSelect(bool outlineVisible = true)
    {
        updateOutlineState(outlineVisible);
    }

    /// <summary>
    /// The outline component is created on first use. A request to show the outline on a locked
    /// object holds only when the editor setting allows outlines on locked items; a request to hide
    /// it always holds.
    /// </summary>
    void updateOutlineState(bool state)
    {
        if (!selectionOutline) selectionOutline = gameObject.AddComponent<SceneObjectSecetion>();
        selectionOutline.CheckOutlineComponent();

        var finalState = state;
        if (state && Locked)
        {
            if (Editor.Setting.ShowOutlineWhileItemLocked)
                finalState = true;
            else
                finalState = false;
        }
        if (finalState)
        {
            selectionOutline.ActiveOutline();
        }
        else
        {
            selectionOutline.DeactiveOutline();
        }
    }

    public virtual void TransformDirty() {
        TalbevikDebug.LogEditor("TransformDirty");
    }

    public virtual IProperty[] GetProperties()
    {
        CheckTransformData();
        return new IProperty[] { Property_Transform };
    }

    public virtual void OnPropertiesPanelActive()
    {
        TalbevikDebug.LogEditor("OnPropertiesPanelActive");
    }

    public virtual void OnPropertiesPanelDeactive()
    {
        TalbevikDebug.LogEditor("OnPropertiesPanelDeactive");
    }

    public virtual ITransformTarget GetTransformTarget()
    {
        return this;
    }

    public virtual void Comfirm()
    {
        TalbevikDebug.LogEditor("ITransformTarget.Comfirm");
    }

    public virtual Vector3 GetEulerAngles()
    {
        return transform.eulerAngles;
    }

    public virtual Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Scale is read from y alone and clamped to 0.01 to 100, matching the uniform scale
    /// SetLocalScale writes; a y of 250 reads as 100.
    /// </summary>
    public virtual float GetScale()
    {
        return Mathf.Clamp(transform.localScale.y, 0.01f, 100f);
    }

    public virtual Bounds ReComputeBounds()
    {
        // Default bounds are a unit cube centered half a unit up.
        return new Bounds(Vector3.up * 0.5f, Vector3.one);
    }

    public virtual void SetEulerAngles(Vector3 angle)
    {
        transform.eulerAngles = angle;
        transformDataChagned();
    }

    public virtual void SetLocalScale(float scale)
    {
        // Example: SetLocalScale(0) gives a local scale of (0.01, 0.01, 0.01), and 500 gives (100,
        // 100, 100).
        scale = Mathf.Clamp(scale, 0.01f, 100f);
        transform.localScale = Vector3.one * scale;
        transformDataChagned();
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.position = position;
        transformDataChagned();
    }

    protected virtual void transformDataChagned()
    {
        TalbevikDebug.LogEditor("ITransformTarget.transformDataChagned");
    }
}

public class SceneObjectSecetion : MonoBehaviour
{
    private Knife.PostProcessing.OutlineRegister[] outlines;

    void Start()
    {
        CheckOutlineComponent(true);
    }

    public void CheckOutlineComponent(bool forceUpdate = false)
    {
        // Rebuilds only when forced or when no registers exist yet; Start forces one rebuild. Each
        // child renderer gets a register with a blue tint.
        if (!forceUpdate && outlines != null && outlines.Length != 0)
            return;
        var rnds = GetComponentsInChildren<Renderer>();
        outlines = new Knife.PostProcessing.OutlineRegister[rnds.Length];
        for (int i = 0; i < rnds.Length; i++)
        {
            var originColor = rnds[i];
            var cache = outlines[i] = VisionHelper.RawComponent<Knife.PostProcessing.OutlineRegister>(originColor);
            cache.OutlineTint = new Color(0, 0.5f, 1);
        }
    }

    internal void ActiveOutline()
    {
        updateOutlineState(true);
    }

    internal void DeactiveOutline()
    {
        updateOutlineState(false);
    }

    void updateOutlineState(bool state)
    {
        // CheckOutlineComponent must have run first; each register is marked dirty after it is
        // toggled.
        var count = outlines.Length;
        for (int i = 0; i < count; i++)
        {
            outlines[i].enabled = state;
            outlines[i].SetDirty();
        }
    }
}

internal class invisibleSceneObject : SceneObjectMono
{
    /// <summary>
    /// The setter ignores values, so the root always reads as unlocked.
    /// </summary>
    public override bool Locked { get => false; set { } }

    public override Bounds ReComputeBounds()
    {
        return new Bounds();
    }

    internal override VisionFile GetConfigFile()
    {
        return null;
    }
}
