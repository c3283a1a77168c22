/*
 * Wraps a model loaded from a file as an animatable scene object. During init it picks an
 * Animation or Animator driver and builds a transform animator; it then forwards Prepare, QuitPlay
 * and Seek to them unless the object is marked destroyed. The object is persisted through a
 * ModelFile3DFBX that holds the source load info, uid and transform. The File setter, SetReference
 * and the destroy and restore hooks keep that file in step with the editor cache, and Flush writes
 * it as JSON or deletes it once the object is marked destroyed. The same source also holds a
 * particle effect behaviour that derives a timeline clip from its particle systems, plus plain
 * data types for mesh snapshots, transform frames and model load info.
 */
using Talbevik.Graphic3D;
using MaterialProperty = Talbevik.Graphic3D.IntermediateData.MaterialProperty;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TriLibCore;
using UnityEngine;
using Vision.MovieDirector;
using TalbevikCor.Unity;
using System.Linq;

/// <summary>
/// Scene object for an imported model. Its saved state lives entirely in File, and a rebuild
/// replaces this GameObject with a freshly imported one that receives the same file.
/// </summary>
public class NormalSceneObject3D : AnimatableSceneObjectBehaviour
{
	/// <summary>
	/// Created in init, so it is null until Start has run; the ?. calls below tolerate that window.
	/// </summary>
	AnimateTransformAnimate m_TranAnimator;
    /// <summary>
    /// Stays null when the GameObject has neither an Animation nor an Animator, which is why every
    /// use goes through ?.
    /// </summary>
    INormalAnimate m_Animate;
    private ModelFile3DFBX m_File;

    public AnimateTransformAnimate TransformAnimateComponent
    {
        get { return m_TranAnimator; }
    }

    Normal3DObjectLoadInfo Content
    {
        get
        {
            return File.Source;
        }
    }

    ModelFile3DFBX File
    {
        get
        {
            return m_File;
        }

        set
        {
            // Only a different instance removes the old file from the cache; assigning the same
            // instance just re-links it.
            if (m_File != value)
            {
                Vision.MovieDirector.Editor.cache.Delete(m_File);
                m_File = value;
            }

            // Runs even when the value is unchanged, so the file's target always points at this
            // object; Flush depends on that target.
            m_File.SetRelative(this);
        }
    }

    /// <summary>
    /// Called from SceneObjectBehaviour.Start after the cast components exist and before the object
    /// registers with Player.
    /// </summary>
    internal override void init()
    {
        // An AssetMissingReport is attached only when an AssetUnloader sits on the same
        // GameObject.
        var assetsWatcher = GetComponent<AssetUnloader>();
        if (assetsWatcher)
        {
            gameObject.AddComponent<AssetMissingReport>().SetAssetsWatcher(this, assetsWatcher);
        }
        checkAnimate();
        checkTranformAnimator();
    }

	public override void Prepare()
	{
        if (MarkAsDestroyed)
            return;
        m_TranAnimator?.Prepare();
        m_Animate?.Prepare();
    }

	public override void QuitPlay()
	{
        if (MarkAsDestroyed)
            return;
        m_TranAnimator?.QuitPlay();
        m_Animate?.QuitPlay();
    }

	/// <summary>
	/// The transform animator seeks first. During playback the animation driver gets flow() before
	/// its own seek, while in edit mode it only seeks.
	/// </summary>
	public override void Seek(float time)
	{
        if (MarkAsDestroyed)
            return;
        m_TranAnimator?.Seek(time);

		if (Player.isPlaying)
			m_Animate?.flow();

		m_Animate?.Seek(time);
	}
    /// <summary>
    /// Marking destroyed takes the file out of the cache and the object off the editor list.
    /// onMarkAsRestore adds both back in reverse order and also leaves any clip that is being
    /// edited.
    /// </summary>
    protected override void onMarkAsDetroyed()
    {
        TransformAnimateComponent.DestroyStateChanged();
        Vision.MovieDirector.Editor.cache.Delete(File);
        VAEditor.Editor.Remove(this);
    }
    protected override void onMarkAsRestore()
    {
        VAEditor.Editor.Add(this);
        Vision.MovieDirector.Editor.cache.Add(File);
        TransformAnimateComponent.DestroyStateChanged();
        TransformAnimateComponent.UnEditClipIfClipInEdit();
    }
    /// <summary>
    /// Entry point for a newly imported model: wraps the path in resource content carrying the
    /// given type and builds a fresh ModelFile3DFBX through SetReference.
    /// </summary>
    internal void SetSourceInfo(string filename, string filetype)
    {
        ResourceContentObjectFile content = new ResourceContentObjectFile(filename);
        content.SetFileType(filetype);
        SetReference(content);
    }
	void checkTranformAnimator()
	{
		m_TranAnimator = new AnimateTransformAnimate(transform);
		m_TranAnimator.SetComponent(this);
	}

	/// <summary>
	/// Animation wins over Animator. Each assignment inside the if is tested with Unity's object
	/// truthiness, so a missing component counts as false.
	/// </summary>
	void checkAnimate()
	{
		Animation animation;
		if (animation = GetComponent<Animation>())
		{
			m_Animate = new NormalAnimation(animation);
			return;
		}

		Animator animator;
		if (animator = GetComponent<Animator>())
		{
			m_Animate = new NormalAnimator(animator);
			return;
		}
	}

    /// <summary>
    /// Cache root membership follows MarkAsDestroyed. The current transform is then copied into the
    /// file before Flush writes it.
    /// </summary>
    public override void OnSaveFlush()
    {
        if (MarkAsDestroyed)
            Vision.MovieDirector.Editor.cache.Root.Remove(File);
        else
            Vision.MovieDirector.Editor.cache.Root.Add(File);

        var file = File;
        file.SetRelative(this);
        file.transform.ReadFromTransform(transform);
        file.Flush();
    }

    /// <summary>
    /// Builds the inspector list in a fixed order: name field, then the base properties, then a
    /// range property bound to getter and setter for uniform scale. The result is also kept in
    /// actived.
    /// </summary>
    public override IProperty[] GetProperties()
    {
        var buffer = new List<IProperty>();
        buffer.Add(GetNameFieldOfThis());
        buffer.AddRange(base.GetProperties());
        buffer.Add(new GaldaNix_UserRange(getter, setter) { FieldName = "模型比例" });
        actived = buffer.ToArray();
        return actived;
    }
    IProperty[] actived;
    GaldaNix_ObjectTitle nameFieldProperty;

    /// <summary>
    /// Created once and reused by every later GetProperties call.
    /// </summary>
    IProperty GetNameFieldOfThis()
    {
        if (nameFieldProperty == null)
        {
            nameFieldProperty = new GaldaNix_ObjectTitle(this);
        }
        return nameFieldProperty;
    }

    /// <summary>
    /// Writes the same value to all three axes, so editing through the slider always leaves a
    /// uniform scale; 2 gives (2, 2, 2).
    /// </summary>
    private void setter(float obj)
    {
        transform.localScale = Vector3.one * slider2Scale(obj);
    }

    /// <summary>
    /// A uniform scale goes through scale2Slider. A non-uniform one such as (1, 3, 1) returns the
    /// raw y value, 3.
    /// </summary>
    private float getter()
    {
        var scale = transform.localScale;

        if (scale.x == scale.y && scale.y == scale.z)
        {
            return scale2Slider(scale.x);
        }
        else return scale.y;
    }

    /// <summary>
    /// This and slider2Scale are identity mappings, so the slider value equals the scale.
    /// </summary>
    float scale2Slider(float val)
    {
        return val;
    }
    float slider2Scale(float val)
    {
        return val;
    }

    internal override VisionFile GetConfigFile()
    {
        return this.File;
    }

    /// <summary>
    /// Builds a new file through the File setter, which drops any previous file from the cache. It
    /// then attaches load info made from the content and adds the file to the cache root.
    /// </summary>
    void SetReference(ResourceContentObjectFile activeContent)
    {
        File = new ModelFile3DFBX();
        var loadInfo = new Normal3DObjectLoadInfo(activeContent);
        File.Source = loadInfo;
        File.SetRelative(this);
        Vision.MovieDirector.Editor.cache.Root.Add(File);
    }

    /// <summary>
    /// Sets MarkAsDestroyed first, so the guarded methods here return early from then on. It then
    /// queues a reload from the source file, unregisters from Player and destroys this GameObject.
    /// The replacement appears only after the reload's half-second wait.
    /// </summary>
    internal void RebuildObject()
    {
        if (MarkAsDestroyed)
            return;
        var file = File;
        if (file == null)
            return;
        MarkAsDestroyed = true;
        ReloadGameObjectByLocalFile(file);
        Player.UnRegisterObject(this);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Replaces any earlier import args with fresh ones that carry only the scale.
    /// </summary>
    internal void SetImportScale(float scale)
    {
        File.ImportArgs = new FBXImportArgs();
        File.ImportArgs.scale = scale;
    }

    /// <summary>
    /// A missing source file only logs a warning; the load coroutine is queued either way.
    /// </summary>
    internal static void ReloadGameObjectByLocalFile(ModelFile3DFBX file)
    {
        if (!System.IO.File.Exists(GetSourceFileName(file)))
        {
            Debug.LogWarning("file not exist.");
        }
        CoroutineHelper.PushCoroutine(AsyncLoadObjects(file));
    }

    /// <summary>
    /// Looks up the scene's link for the source md5Name and returns its original file name, or null
    /// when no link exists.
    /// </summary>
    static string GetSourceFileName(ModelFile3DFBX file)
    {
        return Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.GetLink(file.Source.md5Name)?.originFileName;
    }

    public override void OnCopy()
    {
    }
    /// <summary>
    /// Imports a fresh copy of the source file under this object's name and transform. A leading
    /// dot is stripped from the type, so ".fbx" becomes "fbx".
    /// </summary>
    public override void OnPaste()
    {
        var type = File.Source.Type;
        if (type.StartsWith("."))
        {
            type = type.Substring(1);
        }
        Vision.MovieDirector.Editor.Importer.ImportFile(GetSourceFileName(File), this.name, type + "", transform);
    }

    /// <summary>
    /// Waits half a second and then queues the source file for import. The callback copies the
    /// stored transform onto the new object, names it after the uid and assigns it this same file,
    /// so the saved record carries over.
    /// </summary>
    static IEnumerator AsyncLoadObjects(ModelFile3DFBX file)
    {
       
        yield return new WaitForSeconds(0.5f);
        var type = file.Source.Type;
        if (type.StartsWith("."))
        {
            type = type.Substring(1);
        }
        var uid = file.uid;
        var trans = file.transform;
        Action<NormalSceneObject3D> action = go =>
        {
            Transform tran = go.transform;
            trans.WriteToTransform(tran);
            go.name = uid;
            go.File = file;
        };
        Vision.MovieDirector.Editor.Importer.AddToImportFiles(GetSourceFileName(file),action, "",type,uid);
    }

    /// <summary>
    /// Imports the source directly with Assimp. It builds textures, then materials, then meshes,
    /// and assembles them under one GameObject parented to the scene root.
    /// </summary>
    static IEnumerator AsyncLoadObjectsAssimp(ModelFile3DFBX file)
    {
        // Mesh data is scaled by the inverse of the import scale: an import scale of 2 gives 0.5,
        // and 0 gives infinity.
        var scale = 1/file.ImportArgs.scale;
        Assimp.AssimpContext assimpImporter = new Assimp.AssimpContext();
        var localDataFile = GetSourceFileName(file);
        var scene = assimpImporter.ImportFile(localDataFile);
        // A scene without meshes ends the coroutine before anything is created.
        if (!scene.HasMeshes)
            yield break;
        // Yields one frame between parsing and building Unity assets.
        yield return null;
        
        List<Assimp.EmbeddedTexture> textures = scene.Textures;
        Texture2D[] texture = new Texture2D[0];
        if (textures != null)
        {
            var textureCount = scene.TextureCount;
            texture = new Texture2D[textureCount];
            for (int i = 0; i < textureCount; i++)
            {
                VisionImporterUtil.CreateTexture(textures, texture, i);
            }
        }

        Material[] materials = new Material[0];
        var defaultMat = Global.Data.GetNamedAssets<Material>("defaultMesh");

        if (scene.HasMaterials)
        {
            var matList = HraphicUtil.GetMaterials(scene);
            var matCount = scene.MaterialCount;
            // TextureQuery is a static hook consulted while material properties are built. Indices
            // past the texture array return null, and the hook is cleared right after the loop.
            MaterialProperty.TextureQuery = (int index) =>
            {
                Debug.Log("Get TexIndex :" + index);
                if (index < texture.Length)
                    return texture[index];
                return null;
            };
            materials = new Material[matCount];
            for (int i = 0; i < matCount; i++)
            {
                VisionImporterUtil.UpdateMaterialProperties(materials,defaultMat,matList,i);
            }
        }

        MaterialProperty.TextureQuery = null;

        Mesh[] meshes = new Mesh[0];
        MeshDataProvider[] meshDatas = HraphicUtil.GetMeshDatas(scene);
        var meshCount = meshDatas.Length;
        meshes = new Mesh[meshCount];
        var goName = Path.GetFileNameWithoutExtension(localDataFile);
        for (int i = 0; i < meshCount; i++)
        {
            VisionImporterUtil.updateMeshData(meshes,meshDatas,goName, i,scale);
        }

        GameObject lbg = new GameObject(goName);
        lbg.transform.SetParent( VAEditor.Scene.Root.Root.transform);
        var layer = 26;
        // A single mesh goes through ceateSingleMesh; otherwise createChildObject is called once
        // per mesh index with layer 26.
        if (meshCount == 1)
        {
            VisionImporterUtil.ceateSingleMesh(scene, materials, defaultMat, meshes, lbg);
        }
        else
        {
            for (int i = 0; i < meshCount; i++)
            {
                VisionImporterUtil.createChildObject(scene, materials, defaultMat, meshes, lbg, layer, i);
            }
        }

        lbg.layer = layer;

        // The component returned here receives the file and then takes its transform from the
        // file.
        var cmsf = VisionImporterUtil.ApplyGameObjectComponents(lbg);

        cmsf.File = file;
        cmsf.ReadFileTransformData();//从文件中读取

        yield break;
    }

    /// <summary>
    /// Locked objects still get the base selection handling, but no property panel or drag-move
    /// editor.
    /// </summary>
    public override void OnSelect()
    {
        base.OnSelect();
        if (!Locked)
        {
            VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(this);
            VisionEditor.Editor.AddEditor(Editor3D_ObjectDragMove.Editor);
        }
    }

    private void ReadFileTransformData()
    {
        var data = File.transform;
        data.WriteToTransform(transform);
    }
    public override ITransformTarget GetTransformTarget()
    {
        return TransformAnimateComponent;
    }

    /// <summary>
    /// A locked object never animates; otherwise the transform animator decides.
    /// </summary>
    internal bool CanUseAnimate()
    {
        if (Locked)
            return false;
        return TransformAnimateComponent.CanAnimate();
    }
}

/// <summary>
/// Base for timeline effects. Marking destroyed removes the effect from its timeline. Restoring
/// redraws it on a timeline free over the clip's start-to-end span, then re-seeks the player at the
/// current time so the effect shows its state there.
/// </summary>
public abstract class SFXBehaviour : SceneObjectMono
{
    internal abstract string contentType { get; }
    internal abstract ParticleClip GetClip();

    public abstract System.Collections.Generic.List<string> ListDependence();

    protected override void onMarkAsDetroyed()
    {
        TimelineGUIManager.FindTimeline(this).DeleteAndRemove(this);
    }
    protected override void onMarkAsRestore()
    {
        var clip = GetClip();
        var timeline = TimelineGUIManager.TryGetTimelineByFreeTime(clip.start, clip.end);
        timeline.DrawContent(contentType, this);
        Player.Seek(Player.Time.time);
    }

    /// <summary>
    /// With no renderers, returns a unit box centred 0.5 up, spanning y from 0 to 1. Otherwise
    /// returns the union of all child renderer bounds.
    /// </summary>
    public override Bounds ReComputeBounds()
    {
        Renderer[] renders = GetComponentsInChildren<Renderer>();
        if (renders == null || renders.Length == 0)
        {
            var center = Vector3.up * 0.5f;
            var size = Vector3.one;
            return new Bounds(center, size);
        }

        var bnds = renders[0].bounds;
        for (int i = 1; i < renders.Length; i++)
        {
            var render = renders[i];
            bnds = UnityTools.Add(bnds, render.bounds);
        }
        return bnds;
    }
}

public class SFXBehaviourParticleSystem : SFXBehaviour
{
    internal const string type = "ParticleSystem";

    ParticleConfigFile referenceFile;
    GameObject particleObject;
    internal ParticleSystem main;
    internal ParticleSystem[] particles;
    internal ParticleClip m_Clip;
    /// <summary>
    /// Created on first read by sfxInit, which stamps the start with the current player time, so
    /// that first read fixes the clip's timing. sfxInit assigns m_Clip before it uses Clip, so the
    /// getter does not recurse.
    /// </summary>
    internal ParticleClip Clip
    {
        get
        {
            if (m_Clip == null)
            {
                sfxInit();
            }
            return m_Clip;
        }
    }
    internal override string contentType { get { return type; } }
    public ResourceContentParticle SourceContent
    {
        get;
        private set;
    }

    internal override VisionFile GetConfigFile()
    {
        if (referenceFile == null)
            referenceFile = new ParticleConfigFile(this);
        return referenceFile;
    }

    /// <summary>
    /// Refreshes the clip's transform from the object's current transform before returning it.
    /// </summary>
    internal override ParticleClip GetClip()
    {
        Clip.transform = TransformData.FromTransform(transform);
        return Clip;
    }

    public override System.Collections.Generic.List<string> ListDependence()
    {
        var buffer = new System.Collections.Generic.List<string>();
        buffer.Add(SourceContent.Source);
        return buffer;
    }

    /// <summary>
    /// particles gathers every ParticleSystem under this object, while main is the child's own
    /// system. main is stopped and cleared with playOnAwake off, so it only runs when Seek
    /// simulates it. This must run before the clip is first read, because sfxInit measures the
    /// length from particles.
    /// </summary>
    internal void SetReference(GameObject child)
    {
        particleObject = child;
        particles = GetComponentsInChildren<ParticleSystem>();
        main = child.GetComponent<ParticleSystem>();
        var emm = main.main;
        emm.playOnAwake = false;
        main.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmittingAndClear);
        main.Clear();
    }

    /// <summary>
    /// Copies the clip fields one by one, and the GameObject name follows particleName.
    /// </summary>
    internal void UpdateProperties(ParticleClip item)
    {
        Clip.start = item.start;
        Clip.length = item.length;
        Clip.end = item.end;
        Clip.scale = item.scale;
        Clip.particleName = item.particleName;
        Clip.sceneId = item.sceneId;
        Clip.Loop = item.Loop;
        Clip.userTips = item.userTips;
        Clip.startoffset = item.startoffset;
        name = item.particleName;
    }

    /// <summary>
    /// Needs SourceContent set through SetClip first, since ObjectPath comes from it. end is start
    /// plus the measured length. Snapping, transforming and inspecting are turned off, and child
    /// colliders are removed 0.2 s later.
    /// </summary>
    internal void sfxInit()
    {
        print("sfx init has already gen new obj ");
        m_Clip = GenNewClip();
        Clip.ObjectPath = GetParticlePath();
        Clip.start = Player.Time.time;
        Clip.length = GetMaxIn(particles);
        Clip.end = Clip.start + Clip.length;
        Clip.LinkedMD5 = ProjectSaver.AppendSourceByFileName(Clip.ObjectPath);
        CanSnap = false;
        CanTransform = false;
        CanInspect = false;
        CoroutineHelper.DoInLater(ClearChildColliders, 0.2f);
    }

    public void SetTimelineHost(TimelineContent timeline)
    {
        timeline.DrawContent(type, this);
    }

    /// <summary>
    /// Sets BoundsType to None and destroys every collider under the object.
    /// </summary>
    private void ClearChildColliders()
    {
        BoundsType = Battlehub.RTCommon.BoundsType.None;
        var collider = GetComponentsInChildren<Collider>();
        if (collider != null)
        {
            var max = collider.Length;
            var i = 0;
            while (i < max)
            {
                Destroy(collider[i]);
                i++;
            }
        }
    }

    internal void SetClip(ResourceContentParticle content)
    {
        SourceContent = content;
    }

    private string GetParticlePath()
    {
        return SourceContent.Source;
    }

    internal void Clear()
    {
        if (particles != null)
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Clear();
            }
    }

    /// <summary>
    /// Times before the clip start do nothing, so the system keeps whatever state it had.
    /// </summary>
    internal void Seek(float time)
    {
        if (time < Clip.start)
            return;

        var tpast = time - Clip.start;
        // Time past the start wraps around the clip length; with a length of 2 and 5 seconds
        // elapsed, the simulation runs to 1. A length of zero or less skips the wrap.
        while (Clip.length > 0 && tpast > Clip.length)
        {
            tpast -= Clip.length;
        }
        // Starts main if needed, then simulates it from a restart up to tpast, children included,
        // so any time can be seeked directly.
        if (!main.isPlaying)
            main.Play();
        main.Simulate(tpast, true, true, true);
    }

    /// <summary>
    /// For each system, takes the latest burst time (0 when there are no bursts) plus the largest
    /// start lifetime, then returns the maximum over all systems. Bursts at 0.5 and 1.2 with a
    /// constant lifetime of 2 give 3.2. An empty array gives 0.
    /// </summary>
    private float GetMaxIn(ParticleSystem[] patss)
    {
        float ruTime = 0;
        foreach (var parts in patss)
        {
            float burstTime = float.NegativeInfinity;
            int bcount = parts.emission.burstCount;
            if (bcount == 0)
                burstTime = 0;
            else
                for (int i = 0; i < bcount; i++)
                {
                    var emm = parts.emission;
                    ParticleSystem.Burst burst = emm.GetBurst(i);
                    burstTime = (burstTime > burst.time) ? burstTime : burst.time;
                }
            var mm = parts.main;
            var lifeTime = mm.startLifetime;
            float now = 0;
            switch (lifeTime.mode)
            {
                case ParticleSystemCurveMode.Constant:
                    now = lifeTime.constant;
                    break;
                case ParticleSystemCurveMode.TwoConstants:
                case ParticleSystemCurveMode.Curve:
                case ParticleSystemCurveMode.TwoCurves:
                    now = lifeTime.constantMax;
                    break;
            }
            now = now + burstTime;
            ruTime = ruTime > now ? ruTime : now;
        }
        return ruTime;
    }

    /// <summary>
    /// ObjectID comes from DateTime.Now.Ticks reduced modulo int.MaxValue, which keeps it
    /// non-negative.
    /// </summary>
    private ParticleClip GenNewClip()
    {
        var clip = new ParticleClip();
        int randNum = (int)(DateTime.Now.Ticks % int.MaxValue);
        clip.ObjectID = randNum;
        m_Clip = clip;
        return clip;
    }

    /// <summary>
    /// Config file for effects that never reports dirty, reads nothing and lists no dependencies.
    /// </summary>
    class ParticleConfigFile : VisionFileJsonSerialized
    {
        public ParticleConfigFile(SFXBehaviourParticleSystem sfx)
        {
        }
        public override bool MarkAsDirty
        {
            get { return false; }
        }

        public override void ReadFile(string filename)
        {
        }

        protected override void onReadFromJson(string json)
        {
        }

        public override List<string> ListDependence()
        {
            TalbevikDebug.LogEditor("Unknow Dependence", TalbevikDebugLogType.Normal_5);
            return new List<string>();
        }
    }
}

public class ISaveableObject
{
}
/// <summary>
/// Plain holder for mesh arrays. uv keeps only the non-empty channels in order, so an array index
/// need not match the channel number.
/// </summary>
public class UnityMeshData
{
    public UnityEngine.Rendering.IndexFormat indexFormat { get; set; }
    public Matrix4x4[] bindposes { get; set; }
    public int subMeshCount { get; set; }
    public Bounds bounds { get; set; }
    public Vector3[] vertices { get; set; }
    public Vector3[] normals { get; set; }
    public Vector4[] tangents { get; set; }
    public Vector2[][] uv { get; set; }
    public Color[] colors { get; set; }
    public Color32[] colors32 { get; set; }
    public int[] triangles { get; set; }
    public BoneWeight[] boneWeights { get; set; }
}
public class SaveableObjectMesh
{
    public UnityMeshData Data
    {
        get;
    }
    /// <summary>
    /// Takes a snapshot at construction; Unity's Mesh array getters return copies, so later edits
    /// to the mesh do not show here.
    /// </summary>
    public SaveableObjectMesh(Mesh mesh)
    {
        var data = Data = new UnityMeshData();
        data.indexFormat = mesh.indexFormat;
        data.bindposes = mesh.bindposes;
        data.subMeshCount = mesh.subMeshCount;
        data.bounds = mesh.bounds;
        data.vertices = mesh.vertices;
        data.normals = mesh.normals;
        data.tangents = mesh.tangents;
        data.colors = mesh.colors;
        data.colors32 = mesh.colors32;
        data.triangles = mesh.triangles;
        data.boneWeights = mesh.boneWeights;
        data.uv = CollectMeshUVs(mesh);
    }
    /// <summary>
    /// Checks uv through uv8 in order and skips empty ones; a mesh with only uv and uv3 gives the
    /// two-element array [uv, uv3].
    /// </summary>
    Vector2[][] CollectMeshUVs(Mesh mesh)
    {
        List<Vector2[]> ls = new List<Vector2[]>();
        Vector2[] uv;
        if (hasUVs(mesh.uv, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv2, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv3, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv4, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv5, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv6, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv7, out uv))
            ls.Add(uv);
        if (hasUVs(mesh.uv8, out uv))
            ls.Add(uv);
        return ls.ToArray();
    }

    /// <summary>
    /// Null and zero-length arrays both count as absent.
    /// </summary>
    bool hasUVs(Vector2[] inVal, out Vector2[] uv)
    {
        uv = null;
        if (inVal != null && inVal.Length > 0)
        {
            uv = inVal;
            return true;
        }
        return false;
    }
}
public class ModelFile3D<T> : ModelFile3DBase where T : FileImportArgs
{
    public T ImportArgs;
}
/// <summary>
/// uid is generated when the object is constructed and reused in the saved file name. MarkAsDirty
/// is always false and is left out of JSON.
/// </summary>
public class ModelFile3DBase : VisionFileJsonSerialized
{
    public string uid = UidGenerator.GetId();
    public Normal3DObjectLoadInfo Source;
    public TransformData transform = new TransformData();

    [LitJson.IgnoreAttribute]
    public override bool MarkAsDirty { get { return false; } }

    public override void ReadFile(string filename)
    {
    }

    protected override void onReadFromJson(string json)
    {
        TalbevikDebug.NotImplementedException();
    }

    public override List<string> ListDependence()
    {
        return new List<string>();
    }
}
public class FileImportArgs
{
    public float scale;
}
public class TransformSnapKeyFrame : TransformSnapFrame
{
    public TransformSnapKeyFrame()
    {
        isKeyFrame = true;
    }
}
public class TransformSnapFrame
{
    public bool isKeyFrame;
    public TransformSnapshot snap;

    public void UpdateGesture(Transform target)
    {
        snap = new TransformSnapshot(target);
    }
}
public class Normal3DObjectLoadInfo
{
    public string md5Name;
    public Int64 DataSize;
    public string NickName;
    public string Description;
    public string Type;

    const string __save_prefix = "_data_";
    public Normal3DObjectLoadInfo()
    {
    }

    /// <summary>
    /// The referenced file must exist, because FileInfo.Length throws otherwise. md5Name comes from
    /// registering the file through ProjectSaver.
    /// </summary>
    public Normal3DObjectLoadInfo(ResourceContentObjectFile content)
    {
        var filename = content.ReferenceFile;
        md5Name = ProjectSaver.AppendSourceByFileName(filename);
        var info = new FileInfo(filename);
        DataSize = info.Length;
        NickName = Path.GetFileNameWithoutExtension(filename);
        Description = "Reference File.";
        Type = content.Extension;
        // With no extension from the content, Type falls back to the path's extension without its
        // dot ("model.obj" gives "obj"), or to "zip" when the path has none.
        if (string.IsNullOrEmpty(Type))
        {
            var ext = Path.GetExtension(filename);
            if (string.IsNullOrEmpty(ext))
            {
                ext = "zip";//默认值
            }
            else if (ext.StartsWith("."))
            {
                ext = ext.Substring(1);
            }
            Type = ext;
        }
    }
}
public class ModelFile3DFBX : ModelFile3D<FBXImportArgs>
{
    /// <summary>
    /// Set through SetRelative; Flush refuses to write without it.
    /// </summary>
    NormalSceneObject3D target;
    public ModelFile3DFBX()
    {
        Name = "_3dobj_" + uid;
    }

    /// <summary>
    /// Without a live target it reports an exception and writes nothing. Name and Extension are
    /// reset on each call so the path follows the uid, and a destroyed target deletes the file
    /// instead of writing it.
    /// </summary>
    public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        if (!target)
        {
            TalbevikDebug.Exception(new Exception("这是个致命错误"));
            return;
        }
        {
            Name = "_3dobj_" + uid;
            Extension = ".vinf";
            var data = VisionHelper.ToJson(this, true);

            if (target.MarkAsDestroyed)
            {
                RemoveFile();
                return;
            }

            File.WriteAllText(Path, data);
        }
    }

    /// <summary>
    /// Deletion failures are logged, not thrown.
    /// </summary>
    void RemoveFile()
    {
        try
        {
            if (File.Exists(this.Path))
                File.Delete(this.Path);

        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("清理3D对象配置文件失败");
            TalbevikDebug.LogException(e);
        }
    }

    /// <summary>
    /// Only uid, Source and transform are taken from the parsed instance.
    /// </summary>
    public override void ReadFile(string filename)
    {
        var data = LitJson.JsonMapper.ToObject<ModelFile3DFBX>(File.ReadAllText(filename));
        uid = data.uid;
        Source = data.Source;
        transform = data.transform;
        data.Source = null;
        data = null;
    }

    internal void SetRelative(NormalSceneObject3D target)
    {
        this.target = target;
    }

    /// <summary>
    /// The only dependency is the source md5Name, so Source must be set.
    /// </summary>
    public override List<string> ListDependence()
    {
        var list = new List<string>();
        list.Add(Source.md5Name);
        return list;
    }
}
public class FBXImportArgs:FileImportArgs
{
}
