/*
 * Scene behaviour for a 2D canvas layer: on Start it pairs every child collider with a cast
 * component that points back here, and it mirrors lock, destroy and restore onto its Source layer
 * and the editor cache root. The nested profile is the layer's JSON file. It snapshots the image
 * and text clips, guid, name and transform, and rewrites only when the layer's change counter
 * differs from the value saved by the last write. init asks Source to create the file when it has
 * none and then flushes it at once.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vision.MovieDirector;

public class CanvasLayerBehaviour : SceneObjectBehaviour
{
    [HideInInspector]
    protected new SceneObjectBehaviourCastCollider[] CastsCollider;
    public new ICanvasLayer Source { get; internal set; }

    /// <summary>
    /// Read through Source on every access, so it is null whenever Source is null or Source has no
    /// file yet.
    /// </summary>
    CanvasLayerProfile file => Source?.File;
    GaldaNix_ObjectTitle objName;

    protected override void Start()
    {
        base.Start();
        CheckColliderCast();
    }

    void CheckColliderCast()
    {
        // The cast array is rebuilt from scratch with one entry per collider found, in the same
        // order as the colliders.
        Collider[] cols = GetComponentsInChildren<Collider>();
        int castCount = cols.Length;
        CastsCollider = new SceneObjectBehaviourCastCollider[castCount];
        for (int i = 0; i < castCount; i++)
        {
            // Each cast component is stored, then initialised, bound to its collider and given
            // this behaviour as parent, in that order.
            SceneObjectBehaviourCastCollider cast = CastsCollider[i] = cols[i].RawComponent<SceneObjectBehaviourCastCollider>();
            cast.Init();
            cast.SetCollider(cols[i]);
            cast.SetParent(this);
        }
    }

    public override void OnSelect()
    {
        FloatingMenuPopupVision<CanvasLayerBehaviour>.SetActive(this);
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(this);
        VisionEditor.Editor.AddEditor(Editor3D_ObjectDragMove.Editor);
    }

    public override IProperty[] GetProperties()
    {
        List<IProperty> properties = new List<IProperty>();
        // Added first so the name property comes before all base properties in the returned array.
        properties.Add(GetNameProperty());
        properties.AddRange(base.GetProperties());
        return properties.ToArray();
    }

    IProperty GetNameProperty()
    {
        // Created lazily on first request and reused afterwards, so repeated calls return the same
        // property object.
        if (objName == null)
        {
            objName = new GaldaNix_ObjectTitle(this);
        }

        return objName;
    }

    protected override void onLockedStateChanged()
    {
        // The timeline is interactable exactly when the layer is not locked.
        Source.GetTimeline().Interactable = !Locked;
    }

    public override void Prepare()
    {

    }

    public override void QuitPlay()
    {

    }

    public override void Seek(float time)
    {

    }

    protected override void onMarkAsDetroyed()
    {
        Source.MarkAsDestroy();
        // Destroy removes the profile from the cache root and restore adds the same profile back,
        // so the two must stay paired.
        Vision.MovieDirector.Editor.cache.Root.Remove(file);
    }

    protected override void onMarkAsRestore()
    {
        Source.MarkAsRestore();
        Vision.MovieDirector.Editor.cache.Root.Add(file);
    }

    internal override VisionFile GetConfigFile()
    {
        return file;
    }

    public override void OnCreate()
    {
    }

    internal override void init()
    {
        base.init();
        // A file is created only for a layer that exists and has none yet; the following flush
        // writes it out immediately.
        if (Source != null && file == null)
        {
            Source.CreateFile();
            OnSaveFlush();
        }
    }

    public override void OnSaveFlush()
    {
        base.OnSaveFlush();
        // The base flush runs before the profile writes its own JSON.
        file.Flush();
    }

    internal virtual void OnBeginEdit()
    {
        FloatingMenuPopupVision<CanvasLayerBehaviour>.Deactive();
    }

    internal virtual void OnEndEdit()
    {

    }

    /// <summary>
    /// JSON profile of one canvas layer; it needs SetSourceReference before Flush, MarkAsDirty or
    /// ListDependence, since all three read the layer.
    /// </summary>
    public class CanvasLayerProfile : VisionFileJsonSerialized
    {
        [System.NonSerialized, LitJson.IgnoreAttribute]
        int fileVersion = -1;
        [System.NonSerialized, LitJson.IgnoreAttribute]
        ICanvasLayer canvasLayer;
        public string guid;
        public TransformData snap = new TransformData();

        public new RawImageClip[] images;
        public TextClip[] texts;

        public string ComponentName;

        [LitJson.IgnoreAttribute]
        public ICanvasLayer Component => canvasLayer;

        [LitJson.IgnoreAttribute]
        public override bool MarkAsDirty => !(canvasLayer.changes == fileVersion);
        public CanvasLayerProfile() : base()
        {
        }

        protected override void onReadFromJson(string json)
        {
            TalbevikDebug.NotImplementedException();
        }

        public override List<string> ListDependence()
        {
            List<string> list = new List<string>();
            List<string> called = new List<string>();
            // Side effect: images and texts are refreshed from the layer while listing.
            images = canvasLayer.GetImagetProfiles();
            if (images != null)
            {
                foreach (var img in images)
                {
                    if (!list.Contains(img.ExtraData.ImageID))
                    {
                        print("ImgDep:" + img.ExtraData.ImageID);
                        list.Add(img.ExtraData.ImageID);
                    }
                }
            }
            // Image IDs and font references are deduplicated separately, and fonts follow images;
            // images a, a, b with fonts "", f, f give [a, b, f].
            texts = canvasLayer.GetTextProfiles();
            foreach (var img in texts)
            {
                string fontlink = img.ExtraData.FontRefer;
                if (!string.IsNullOrEmpty(fontlink) && !called.Contains(fontlink))
                {
                    called.Add(fontlink);
                }
            }

            list.AddRange(called);
            return list;
        }

        public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
        {
            // Without a source reference nothing is written and the error is only logged.
            if (canvasLayer == null)
            {
                Debug.LogError("Canvas layer is null.");
                return;
            }
            if (MarkAsDirty)
            {
                images = canvasLayer.GetImagetProfiles();
                texts = canvasLayer.GetTextProfiles();
                // Recording the counter makes MarkAsDirty false until the layer changes again, so
                // repeated flushes skip the write.
                fileVersion = canvasLayer.changes;
                guid = canvasLayer.guid;
                ComponentName = canvasLayer.name;
                snap.ReadFromTransform(canvasLayer.transform);
                // Every clip is stamped with the layer guid before serialising, so saved clips
                // name their canvas.
                foreach (var img in images)
                {
                    img.CanvasGUID = guid;
                }
                foreach (var img in texts)
                {
                    img.CanvasGUID = guid;
                }
                // Fields marked with LitJson's ignore attribute are left out of the JSON.
                string text = LitJson.JsonMapper.ToJson(this);
                System.IO.File.WriteAllText(Path, text);
            }
        }

        public override void ReadFile(string filename)
        {
        }

        internal void SetSourceReference(ICanvasLayer source)
        {
            canvasLayer = source;
        }

        internal static CanvasLayerProfile CreateFromFile(string fileName)
        {
            // The layer reference is not set here; Name becomes the bare file name without its
            // directory.
            CanvasLayerProfile profile = LitJson.JsonMapper.ToObject<CanvasLayerProfile>(File.ReadAllText(fileName));
            profile.Name = System.IO.Path.GetFileName(fileName);
            return profile;
        }
    }

}
