/*
 * Base for a canvas layer that owns image and text graphics, a saved profile (File) and a
 * CanvasLayerAnimator driven by Player. PrecheckComponents does one-time setup: it binds the
 * CanvasLayerBehaviour and builds five phase animates that split the timeline into invisible,
 * showing, visible, hiding and hidden. It also builds the animator, adopts prebuilt children and
 * registers the layer with Player and CanvasLayerEditor. Each child added through addChild is
 * stored by type, its animates join the animator and the change counter grows. RestoreConfig
 * reloads a layer from a profile, removes existing children and rebuilds the animator. The
 * timeline is found by id through TimelineGUIManager.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ICanvasLayer : MonoBehaviour, IPropertiesProvider
{
    protected CanvasLayerBehaviour m_Component;
    /// <summary>
    /// Null until PrecheckComponents runs.
    /// </summary>
    private List<VisionImageBehaviour> images;
    private List<VisionTextBehaviour> texts;
    private bool itemChecked;
    protected CanvasLayerAnimator animator;
    /// <summary>
    /// Id used by GetTimeline to look the timeline up in TimelineGUIManager.
    /// </summary>
    private int timelineID;
    internal ICanvasAnimate CanvasInvisible;
    internal ICanvasAnimate CanvasShown;
    internal ICanvasAnimate CanvasUpdating;
    internal ICanvasAnimate CanvasHide;
    internal ICanvasAnimate CanvasWasHidden;

    public abstract Canvas canvas { get; }

    public abstract IProperty[] GetProperties();

    /// <summary>
    /// With name "Layer", the overridden ToString makes this "(Layer)Layer - " followed by the
    /// guid.
    /// </summary>
    public virtual string PannelIdentity
    {
        get { return "(" + name + ")" + ToString(); }
    }

    public bool Visible
    {
        get { return gameObject.activeInHierarchy; }
    }

    public bool ItemChecked
    {
        get { return itemChecked; }
        protected set { itemChecked = value; }
    }

    public CanvasLayerBehaviour Component
    {
        get { return m_Component; }
    }

    /// <summary>
    /// Grows each time a child is added or MarkasChange accepts a member.
    /// </summary>
    internal int changes { get; set; }

    public string guid { get; private set; }

    public virtual Transform TargetContainer
    {
        get { return canvas.transform; }
    }

    /// <summary>
    /// World-space size: a 1920x1080 rect with lossy scale 0.01 gives 19.2 x 10.8.
    /// </summary>
    public virtual Vector2 Size
    {
        get
        {
            Vector3 scale = canvas.transform.lossyScale;
            Vector2 size = (canvas.transform as RectTransform).rect.size;
            return new Vector2(size.x * scale.x, scale.y * size.y);
        }
    }

    public List<VisionTextBehaviour> Texts
    {
        get { return texts; }
    }

    public List<VisionImageBehaviour> Images
    {
        get { return images; }
    }

    public CanvasLayerBehaviour.CanvasLayerProfile File { get; internal set; }

    public Timeline_Canvaslayer referenceTimeline { get; private set; }

    public virtual void PrecheckComponents()
    {
        if (ItemChecked)
        {
            return;
        }
        // The flag is set first, so any later call returns at once.
        ItemChecked = true;
        images = new List<VisionImageBehaviour>();
        texts = new List<VisionTextBehaviour>();
        m_Component = TalbevikCor.Unity.Common.MonoHelper.RawComponent<CanvasLayerBehaviour>(gameObject);
        m_Component.Source = this;
        // Must run before the animator is built, because the animator takes the five phase
        // animates created here.
        UpdateCanvasAnimate();
        if (animator == null)
        {
            animator = new CanvasLayerAnimator();
            animator.SetCnavas(this);
            animator.AddAnimates(new ICanvasAnimate[] { CanvasInvisible, CanvasShown, CanvasUpdating, CanvasHide, CanvasWasHidden });
        }
        // Children already in the hierarchy are adopted without marking the timeline dirty, unlike
        // AddChild.
        VisionImageBehaviour[] prebuiltImages = GetPrebuildinImages();
        VisionTextBehaviour[] prebuiltTexts = GetPrebuildingTexts();
        if (prebuiltImages != null)
        {
            foreach (VisionImageBehaviour image in prebuiltImages)
            {
                addChild(image);
            }
        }
        if (prebuiltTexts != null)
        {
            foreach (VisionTextBehaviour text in prebuiltTexts)
            {
                addChild(text);
            }
        }
        Player.RegisterObject(animator);
        CanvasLayerEditor.Register(this);
    }

    protected virtual VisionTextBehaviour[] GetPrebuildingTexts()
    {
        return GetComponentsInChildren<VisionTextBehaviour>();
    }

    protected virtual VisionImageBehaviour[] GetPrebuildinImages()
    {
        return GetComponentsInChildren<VisionImageBehaviour>();
    }

    internal void CreateFile()
    {
        // The profile is fetched or created in the editor cache under a new random name.
        File = Vision.MovieDirector.Editor.cache.GetOrCreate<CanvasLayerBehaviour.CanvasLayerProfile>("canvaslayer_" + UidGenerator.GetShortId() + ".json");
        File.SetSourceReference(this);
        CanvasLayerUtil.GenerateDetaultProperty(File);
    }

    internal List<VisionGraphicBehaviour> GetGraphics()
    {
        List<VisionGraphicBehaviour> graphics = new List<VisionGraphicBehaviour>();
        graphics.AddRange(images);
        graphics.AddRange(texts);
        // Graphics without a clip are excluded; the rest are ordered by their clip's
        // HierarchyIndex.
        graphics.RemoveAll(obj => obj.referenceClip == null);
        graphics.Sort(SortItemByItsSlibingIndex);
        return graphics;
    }

    internal void SortChildByDataSlibingIndex()
    {
        List<VisionGraphicBehaviour> graphics = new List<VisionGraphicBehaviour>();
        graphics.AddRange(images);
        graphics.AddRange(texts);
        graphics.Sort(SortItemByItsSlibingIndex);
        // Moving each to last in ascending HierarchyIndex order leaves them at the end of the
        // parent in that order.
        for (int count = graphics.Count, i = 0; i < count; i++)
        {
            graphics[i].transform.SetAsLastSibling();
        }
    }

    private int SortItemByItsSlibingIndex(VisionGraphicBehaviour x, VisionGraphicBehaviour y)
    {
        return x.referenceClip.HierarchyIndex.CompareTo(y.referenceClip.HierarchyIndex);
    }

    private void OnDestroy()
    {
        CanvasLayerEditor.unRegister(this);
    }

    public void OnPropertiesPanelActive()
    {
    }

    public void OnPropertiesPanelDeactive()
    {
    }

    /// <summary>
    /// Creates only the phases that are still null, then retimes all five: showing begins at the
    /// current player time for 1 second, and hiding ends one unit before CaptureMaxLength.
    /// </summary>
    public virtual void UpdateCanvasAnimate()
    {
        if (File == null)
        {
            CreateFile();
        }
        if (CanvasInvisible == null)
        {
            CanvasInvisible = new icanim_KeepCanvasInvisible(this, 0f, 0f);
        }
        if (CanvasShown == null)
        {
            CanvasShown = new icanim_InstanceShowCanvas(this, Player.Time.time, Player.Time.time + 1f);
        }
        if (CanvasUpdating == null)
        {
            CanvasUpdating = new icanim_KeepCanvasVisible(this, 0f, 0f);
        }
        if (CanvasHide == null)
        {
            CanvasHide = new icanim_InstanceHideCanvas(this, Player.CaptureMaxLength - 1, Player.CaptureMaxLength);
        }
        if (CanvasWasHidden == null)
        {
            CanvasWasHidden = new icanim_KeepCanvasInvisible(this, 0f, 0f);
        }
        UpdateAnimateInfo(Player.Time.time, Player.CaptureMaxLength - 1, 1f, 1f);
    }

    /// <summary>
    /// Example start=2, end=10, both durations 1: invisible 0-2, showing 2-3, visible 3-9 (length
    /// 10-1-3=6), hiding 9-10, and hidden from 10 for 65535. End is the moment hiding finishes.
    /// </summary>
    internal void UpdateAnimateInfo(float start, float end, float duration1, float duration2)
    {
        CanvasInvisible.StartTime = 0f;
        CanvasInvisible.Length = start;
        CanvasShown.StartTime = start;
        CanvasShown.Length = duration1;
        CanvasUpdating.StartTime = start + duration1;
        CanvasUpdating.Length = end - duration2 - CanvasUpdating.StartTime;
        CanvasHide.StartTime = end - duration2;
        CanvasHide.Length = duration2;
        CanvasWasHidden.StartTime = end;
        CanvasWasHidden.Length = 65535f;
    }

    internal void RestoreConfig(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        // File is set before PrecheckComponents so UpdateCanvasAnimate does not create a new
        // profile. ClearItems comes after it because the lists must exist first.
        File = file;
        PrecheckComponents();
        ClearItems();
        file.snap.WriteToTransform(transform);
        guid = file.guid;
        name = file.ComponentName;
        file.SetSourceReference(this);
    }

    private void ClearItems()
    {
        foreach (VisionImageBehaviour image in images)
        {
            // Unity's Destroy takes effect later in the frame, but the lists are cleared at once.
            Destroy(image.gameObject);
        }
        foreach (VisionTextBehaviour text in texts)
        {
            Destroy(text.gameObject);
        }
        images.Clear();
        texts.Clear();
        // Rebuild the animator with only the phase animates so no destroyed child is still driven.
        Player.UnRegisterObject(animator);
        animator = new CanvasLayerAnimator();
        animator.SetCnavas(this);
        animator.AddAnimates(new ICanvasAnimate[] { CanvasInvisible, CanvasShown, CanvasUpdating, CanvasHide, CanvasWasHidden });
        Player.RegisterObject(animator);
    }

    public RawImageClip[] GetImagetProfiles()
    {
        // Sorts the list in place by current sibling index, refreshes each graphic's save data,
        // then reads its clip. An entry is null when the clip is not a RawImageClip.
        images.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
        int count = images.Count;
        RawImageClip[] profiles = new RawImageClip[count];
        for (int i = 0; i < count; i++)
        {
            VisionImageBehaviour image = images[i];
            image.UpdateSaveData();
            profiles[i] = image.referenceClip as RawImageClip;
        }
        return profiles;
    }

    public TextClip[] GetTextProfiles()
    {
        // Same as GetImagetProfiles; an entry is null when the clip is not a TextClip.
        texts.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
        int count = texts.Count;
        TextClip[] profiles = new TextClip[count];
        for (int i = 0; i < count; i++)
        {
            VisionTextBehaviour text = texts[i];
            text.UpdateSaveData();
            profiles[i] = text.referenceClip as TextClip;
        }
        return profiles;
    }

    internal void OnCanvasCreateFinished()
    {
        Vision.MovieDirector.Editor.OnCreate(this);
    }

    /// <summary>
    /// Unlike addChild, this also marks the timeline dirty.
    /// </summary>
    internal void AddChild(VisionGraphicBehaviour graphic)
    {
        addChild(graphic);
        SetTimelineDirty();
    }

    private void addChild(VisionGraphicBehaviour graphic)
    {
        graphic.CheckReferenceClip();
        changes++;
        // A graphic that is neither image nor text is not listed, but its animates are still
        // added.
        if (graphic is VisionImageBehaviour)
        {
            images.Add(graphic as VisionImageBehaviour);
        }
        else if (graphic is VisionTextBehaviour)
        {
            texts.Add(graphic as VisionTextBehaviour);
        }
        animator.AddAnimates(graphic.GetAnimatesFullList());
    }

    internal void SetTimelineDirty()
    {
        // The timeline is cached once found; while it is not found, each call looks again.
        if (referenceTimeline == null)
        {
            referenceTimeline = GetTimeline();
        }
        referenceTimeline?.SetDirty();
    }

    /// <summary>
    /// Player stops driving the animator and the timeline leaves the GUI; MarkAsRestore reverses
    /// both steps.
    /// </summary>
    public void MarkAsDestroy()
    {
        SetTimelineDirty();
        referenceTimeline.SetMarkAsDestroyed(true);
        Player.UnRegisterObject(animator);
        TimelineGUIManager.UnRegisterTimeline(GetTimeline());
    }

    public void MarkAsRestore()
    {
        SetTimelineDirty();
        referenceTimeline.SetMarkAsDestroyed(false);
        Player.RegisterObject(animator);
        TimelineGUIManager.RegisterTimeline(GetTimeline());
    }

    public void MarkasChange(VisionImageBehaviour img)
    {
        // Counts only graphics in this layer; others just log a warning.
        if (images.Contains(img))
        {
            changes++;
            return;
        }
        Debug.LogWarning(img.name + " may not a menber with this.");
    }

    internal virtual void OnCreateNew()
    {
        // A new layer gets a fresh guid, whereas RestoreConfig takes the saved one.
        guid = UidGenerator.GetId();
        m_Component.init();
        m_Component.OnCreate();
    }

    public void MarkasChange(VisionTextBehaviour img)
    {
        if (texts.Contains(img))
        {
            changes++;
            return;
        }
        Debug.LogWarning(img.name + " may not a menber with this.");
    }

    internal void SetTimelineIndex(int timelineID)
    {
        this.timelineID = timelineID;
    }

    internal Timeline_Canvaslayer GetTimeline()
    {
        return TimelineGUIManager.FindTimeline(timelineID) as Timeline_Canvaslayer;
    }

    public override string ToString()
    {
        return name + " - " + guid;
    }

    private class canvasLayerAnimate : HObjectBehaviour
    {
        private Transform target;

        public canvasLayerAnimate(Transform transform)
        {
            target = transform;
        }

        /// <summary>
        /// Reactivates the target whenever it is found inactive.
        /// </summary>
        public override void running()
        {
            if (!target.gameObject.activeInHierarchy)
            {
                target.gameObject.SetActive(true);
            }
        }
    }
}
