/*
 * Gives playable scene objects a common startup. On Start, every child MeshRenderer and
 * SkinnedMeshRenderer is wrapped in a raycast cast component, the subclass init hook runs, and the
 * object then registers with Player. Plain meshes answer rays through their own collider or a
 * MeshCollider. Skinned meshes answer through a MeshCollider whose mesh is rebaked from the
 * current pose on request, at most every half second, and only while the player is stopped and
 * neither input 0 nor 1 is held.
 */
using System;
using System.Security.Policy;
using TalbevikCor.Unity;
using UnityEngine;

public abstract class SceneObjectBehaviour : SceneObjectMono, IPlayableObject, IEditable
{
    [HideInInspector]
    public SceneObjectBehaviourCastSkinnedMeshRenderer[] CastsSkinned;
    [HideInInspector]
    public SceneObjectBehaviourCastMeshRenderer[] CastsNormal;

    #region SaveableObject
    public abstract void Prepare();
    public abstract void QuitPlay();
    public abstract void Seek(float time);
    /// <summary>
    /// Casts are built before init, and registration with Player comes last, so subclasses can rely
    /// on both.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        CheckItemCast();
        init();
        Player.RegisterObject(this);
    }
    internal virtual void init()
    {

    }
    #endregion
    #region Cast
    /// <summary>
    /// Rebuilds both arrays on each call, sized to the current renderer counts. Each cast gets Init
    /// before SetParent.
    /// </summary>
    protected void CheckItemCast()
    {
        var ncasts = GetComponentsInChildren<MeshRenderer>();
        var scasts = GetComponentsInChildren<SkinnedMeshRenderer>();
        var rcount = ncasts.Length;
        var sC = scasts.Length;
        CastsSkinned = new SceneObjectBehaviourCastSkinnedMeshRenderer[sC];
        CastsNormal = new SceneObjectBehaviourCastMeshRenderer[rcount];
        for (int i = 0; i < rcount; i++)
        {
            var l = CastsNormal[i] = VisionHelper.RawComponent<SceneObjectBehaviourCastMeshRenderer>(ncasts[i]);
            l.Init();
            l.SetParent(this);
        }
        for (int i = 0; i < sC; i++)
        {
            var l = CastsSkinned[i] = VisionHelper.RawComponent<SceneObjectBehaviourCastSkinnedMeshRenderer>(scasts[i]);
            l.Init();
            l.SetParent(this);
        }
    }
    #endregion

    public override Bounds ReComputeBounds()
    {
        return CalculateBounds(0.1f);
    }

    public virtual void Active()
    {
        gameObject.SetActive(true);
    }

    public virtual void DeActive()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnCopy()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnCut()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnPaste()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnDuplicate()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnDelete()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnCreate()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnDeSelect()
    {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void OnSelect()
    {
        FloatingMenuPopupVision<SceneObjectMono>.SetActive(this);
    }
}

public class SceneObjectBehaviourCastMeshRenderer : SceneObjectBehaviourCast
{
    MeshFilter filter;
    Collider collider;
    public override void Init()
    {
        filter = GetComponent<MeshFilter>();
        collider = GetComponent<Collider>();
        // Falls back to a MeshCollider from VisionHelper.RawComponent when the object has no
        // collider.
        if (!collider)
        {
            collider = VisionHelper.RawComponent<MeshCollider>(this);
        }
        updateCollider();
    }

    public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
    {
        // A miss and a missing collider both return false with a default hit.
        if (collider && collider.Raycast(ray, out hitinfo, float.MaxValue))
        {
            return true;
        }
        hitinfo = new RaycastHit();
        return false;
    }

    private void updateCollider()
    {
    }
}
public class SceneObjectBehaviourCastSkinnedMeshRenderer : SceneObjectBehaviourCast
{
    const float rebakeMeshMaxTimeSpacing = 0.5f;
    public static bool ForceRayIntersectingUpdateCollider = true;
    SkinnedMeshRenderer render;
    MeshCollider collider;
    Mesh bakedMesh;

    int lastUpdateFrame = 0;
    private bool updateColliderNextTime;
    private float updatedTimer;
    bool isdirty = true;

    /// <summary>
    /// A rebake request becomes isdirty only once updatedTimer has passed, and ClearDirty then
    /// bakes. isdirty starts true, so the first eligible frame bakes.
    /// </summary>
    void Update()
    {
        if (shouldClearMeshDirty())
            isdirty = true;
        if (isdirty)
            ClearDirty();
    }

    private bool shouldClearMeshDirty()
    {
        if (!updateColliderNextTime)
            return false;
        if (Time.time < updatedTimer)
            return false;
        return true;
    }

    private void UpdateMesh()
    {
        updateColliderNextTime = true;
    }

    /// <summary>
    /// Deferred while input 0 or 1 is held or the player is playing; isdirty stays set, so it
    /// retries next frame. After a bake the next one is at least 0.5 s away, and the previous baked
    /// mesh is destroyed.
    /// </summary>
    void ClearDirty()
    {
        if (UserInputUtility.Get(0))
            return;

        if (UserInputUtility.Get(1))
            return;

        if (Player.isPlaying)
            return;
        updatedTimer = Time.time + rebakeMeshMaxTimeSpacing;
        updateColliderNextTime = false;
        lastUpdateFrame = Time.frameCount;
        if (collider && render)
        {
            var mesh = new Mesh();
            render.BakeMesh(mesh);
            collider.sharedMesh = mesh;
            if (bakedMesh)
                Destroy(bakedMesh);
            bakedMesh = mesh;
        }
        else
        {
            Debug.LogWarning(parent.name + " lost collider or render, run init first.");
        }
        isdirty = false;
    }

    void OnDestroy()
    {
        if (bakedMesh)
            Destroy(bakedMesh);
    }

    public override void Init() {
        render = GetComponent<SkinnedMeshRenderer>();
        collider = VisionHelper.RawComponent<MeshCollider>(this);
    }

    /// <summary>
    /// Skipped when the flag is on and the ray misses the renderer bounds, or when fewer than 3
    /// frames have passed since the last bake.
    /// </summary>
    public void UpdateColliderInfo(Ray ray)
    {
        if (ForceRayIntersectingUpdateCollider && !isRayIntersect(ray))
            return;

        if ((Time.frameCount - lastUpdateFrame) < 3)
            return;

        RebakeMeshCollider();
    }

    /// <summary>
    /// Tests against the last baked pose, so a hit can lag the current animation.
    /// </summary>
    public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
    {
        return collider.Raycast(ray, out hitinfo, float.MaxValue);
    }

    public void RebakeMeshCollider()
    {
        UpdateMesh();
    }

    private bool isRayIntersect(Ray ray)
    {
        return render.bounds.IntersectRay(ray);
    }
}
public abstract class VisionAudioBehaviour : SceneObjectMono
{
	internal abstract SoundClip GetClip();
	public abstract void Seek(float time);
    internal abstract string GetDependence();
    protected override void Start()
    {
        CanInspect = false;
    }
}
public class SceneObjectBehaviourCastCollider : SceneObjectBehaviourCast
{
    private Collider referenceCollider;

    /// <summary>
    /// Init does nothing; the collider has to come from SetCollider before any ray test.
    /// </summary>
    public override void Init() { }

    public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
    {
        return (referenceCollider.Raycast(ray, out hitinfo, uint.MaxValue));
    }

    internal void SetCollider(Collider collider)
    {
        referenceCollider = collider;
    }
}
