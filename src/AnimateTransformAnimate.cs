/*
 * Drives one scene object's Transform from up to one entry clip, any number of emphasis clips
 * (Strong) and up to one exit clip, kept in separate time ranges on a timeline. Position and
 * rotation are each split into a base value plus a relative offset, and every setter writes the
 * sum straight to the Transform. UpdateAnimate routes an AnimationInfo by its Type to the SetOrAdd
 * methods, which fit a new clip into the free gap around markedTime (recorded earlier by Mark).
 * Every clip change ends in animStateChanged, which registers or removes this object's timeline
 * with VisionAnimateScriptCenter. Seek forwards the time to every clip and shows the GameObject
 * only between entry start and exit end.
 */
using System.Collections.Generic;
using UnityEngine;
public class AnimateTransformAnimate : IPlayableObject, IDeployTarget, ITransformTarget
{
    /// <summary>
    /// Preferred clip length that createNew hands to DesirveRange, in the same time units as
    /// Player.Time.time; a new clip is only shorter when its free gap is narrower.
    /// </summary>
    static float CONST_DURATION = 0.5f;
    private Vector3 m_RelativePosition, m_RelativeRotation;
    public IPropertiesProvider EntryProperty, ExitProperty;
    public Vector3 RelativePosition
    {
        get => m_RelativePosition;
        set
        {
            m_RelativePosition = value;
            onSetRelative();
        }
    }
    public Vector3 RelativeRotation
    {
        get => m_RelativeRotation;
        set
        {
            m_RelativeRotation = value;
            onSetRelative();
        }
    }
    /// <summary>
    /// The setter keeps the relative offset and solves for the base, e.g. offset (0,1,0) and
    /// Position (5,1,0) give basePosition (5,0,0); EulerAngles works the same way on plain Euler
    /// sums.
    /// </summary>
    public Vector3 Position { get => basePosition + RelativePosition; set { basePosition = value - RelativePosition; onSetRelative(); } }
    public Vector3 EulerAngles { get => baseRotation + RelativeRotation; set { baseRotation = value - RelativeRotation; onSetRelative(); } }
    public Vector3 basePosition { get; set; }
    public Vector3 baseRotation { get; set; }
    /// <summary>
    /// Called by every position or rotation setter so the Transform always shows base plus offset.
    /// </summary>
    private void onSetRelative()
    {
        transform.position = basePosition + RelativePosition;
        transform.eulerAngles = baseRotation + RelativeRotation;
    }

    readonly Transform transform;
    /// <summary>
    /// Decides in animStateChanged whether this object keeps a timeline at all.
    /// </summary>
    public bool hasAnimate
    {
        get
        {
            if (entryAnim != null) return true;
            if (exitAnim != null) return true;
            if (strongAnimations != null && strongAnimations.Count > 0) return true;
            return false;
        }
    }

    I3DAnimationClip entryAnim;
    public I3DAnimationClip Entry => entryAnim;

    internal void SetComponent(NormalSceneObject3D normalSceneObject3D)
    {
        Component = normalSceneObject3D;
    }

    List<I3DAnimationClip> strongAnimations = new List<I3DAnimationClip>();
    public List<I3DAnimationClip> Strong => strongAnimations;

    I3DAnimationClip exitAnim;
    public I3DAnimationClip Exit => exitAnim;

    /// <summary>
    /// Time captured by Mark; createNew and SetOrAddStrongAnim fit new clips around it.
    /// </summary>
    float markedTime;
    public NormalSceneObject3D Component { get; private set; }
    /// <summary>
    /// The bool test on Component uses Unity's null check, so a destroyed component counts as
    /// destroyed too.
    /// </summary>
    public bool Destroyed { get => !Component || Component.MarkAsDestroyed; }
    /// <summary>
    /// Starts with zero offsets, so the base is the Transform's current world position and Euler
    /// rotation.
    /// </summary>
    public AnimateTransformAnimate(Transform transform)
    {
        this.transform = transform;
        this.basePosition = transform.position;
        this.baseRotation = transform.eulerAngles;
    }

    internal void SaveFile()
    {
        Component.GetConfigFile();
    }

    /// <summary>
    /// Parallel to Strong: the provider at index i belongs to the clip at index i, and the timeline
    /// binder reads both lists by the same index.
    /// </summary>
    public List<IPropertiesProvider> StrongProperties = new List<IPropertiesProvider>();

    internal string GetDisplayName()
    {
        return transform.name ?? "";
    }

    public void Prepare()
    {
        enumerateobjects(anim => { if (anim != null) anim.Prepare(); });
    }

    public void QuitPlay()
    {
        enumerateobjects(anim => { if (anim != null) anim.QuitPlay(); });
    }

    internal void Remove(I3DAnimationClip anim)
    {
        // Clips are matched by reference, checking entry, then exit, then Strong.
        if (Entry == anim) entryAnim = null;
        else if (Exit == anim) exitAnim = null;
        else
        {
            // StrongProperties goes with it, to stay index-aligned with Strong.
            int i = Strong.IndexOf(anim);
            if (i >= 0) { Strong.RemoveAt(i); StrongProperties.RemoveAt(i); }
        }
        // Runs even when nothing matched, so the timeline registration is refreshed anyway.
        animStateChanged();
    }

    /// <summary>
    /// With no entry the visible window opens at 0, with no exit it stays open to int.MaxValue;
    /// e.g. entry starting at 2 and exit ending at 8 keep the object active only for 2 &lt;= time
    /// &lt;= 8.
    /// </summary>
    public void Seek(float time)
    {
        enumerateobjects(anim => { if (anim != null) anim.Seek(time); });
        float start = 0, end = int.MaxValue;
        if (entryAnim != null) start = entryAnim.AnimateClip.start;
        if (exitAnim != null) end = exitAnim.AnimateClip.end;
        bool has = (time >= start) && (time <= end);
        SetGameObjectActive(has);
    }

    internal void SetGameObjectActive(bool actived)
    {
        // The Unity null check on transform skips a destroyed object, and SetActive is only called
        // when the state would actually change.
        if (transform && transform.gameObject.activeInHierarchy != actived) transform.gameObject.SetActive(actived);
    }

    internal void UpdateAnimate(AnimationInfo anim)
    {
        // A null input returns before animStateChanged, so registration stays as it was.
        if (anim == null)
        {
            TalbevikDebug.LogWarning("Cannot add empty sc to this object");
            return;
        }

        switch (anim.Type)
        {
            case "出场动画":
                {
                    SetOrAddEntryAnim(anim);
                    break;
                }
            case "强调动画":
                {
                    SetOrAddStrongAnim(anim);
                    break;
                }
            case "退场动画":
                {
                    SetOrAddExitAnim(anim);
                    break;
                }

            // Removes whichever clip lies under the current player time.
            case "Clear":
                {
                    ClearAnimAtThisTime();
                    break;
                }
            default:
                {
                    // Unknown types change no clip but still fall through to animStateChanged.
                    TalbevikDebug.LogError("Unknow Type:" + anim.Type);
                    break;
                }
        }
        animStateChanged();
    }

    private void ClearAnimAtThisTime()
    {
        // Uses the current player time, not the markedTime field. Entry is checked first, then
        // exit, then the first Strong clip that contains the time, and at most one clip is
        // removed.
        float markedTime = Player.Time.time;
        if (Entry != null && Entry.AnimateClip.PointIn(markedTime))
        {entryAnim = null;return;}
        if (Exit != null && Exit.AnimateClip.PointIn(markedTime))
        {exitAnim = null;return;}

        var sa = Strong.Find(a => a.AnimateClip.PointIn(markedTime));
        if (sa != null && sa.AnimateClip.PointIn(markedTime))
        {StrongProperties.RemoveAt(Strong.IndexOf(sa));Strong.Remove(sa);return;}
    }

    public void UnEditClipIfClipInEdit()
    {
    }

    public void DestroyStateChanged()
    {
        animStateChanged();
    }

    private void animStateChanged()
    {
        // An object keeps a timeline only while it has at least one clip and its component is
        // alive.
        if (hasAnimate && !Destroyed)
        {
            VisionAnimateScriptCenter.CreateOrUpdateTimeline(this);
        }
        else
        {
            VisionAnimateScriptCenter.RemoveTimeline(this);
        }
    }

    /// <summary>
    /// Fixed order of entry, Strong in list order, then exit. Strong entries are passed as they
    /// are, which is why the callers check for null.
    /// </summary>
    private void enumerateobjects(System.Action<I3DAnimationClip> func)
    {
        if (entryAnim != null) { func.Invoke(entryAnim); }

        for (int i = 0, cnt = strongAnimations.Count; i < cnt; i++)
        { func.Invoke(strongAnimations[i]); }

        if (exitAnim != null) func.Invoke(exitAnim);
    }

    /// <summary>
    /// Window [min, max] is the free gap around markedTime. The clip gets its owner and fitted
    /// range before ReloadParameters, and its properties provider comes back through the out
    /// parameter.
    /// </summary>
    private I3DAnimationClip createNew(AnimationInfo info, out IPropertiesProvider provider, float min = 0f, float max = int.MaxValue)
    {
        float start = markedTime, preferDuration = CONST_DURATION;
        Vector2 fit = DesirveRange(min, max, start, preferDuration);
        I3DAnimationClip newanim = VisionAnimateScriptCenter.CreateAnimate(info);
        newanim.Component = this;
        newanim.AnimateClip.start = fit.x;
        newanim.AnimateClip.end = fit.y;
        newanim.ReloadParameters();
        provider = VisionAnimateScriptCenter.GetPropertiesProvider(newanim);
        TalbevikDebug.LogWarning($"{min}->{max} RES: {newanim.AnimateClip.start} , {newanim.AnimateClip.end}");
        return newanim;
    }

    /// <summary>
    /// Shrinks the gap by 0.01 at each end, then places a clip of at most preferDuration at start,
    /// pushed inside the gap. E.g. min 0, max 3, start 2.8, duration 0.5: the gap becomes 0.01 to
    /// 2.99, end = min(3.3, 2.99) = 2.99, result (2.49, 2.99).
    /// </summary>
    private Vector2 DesirveRange(float min, float max, float start, float preferDuration)
    {
        min += 0.01f; max -= 0.01f;
        // Happens when the original gap was narrower than 0.02; after the swap, dur is that tiny
        // positive gap.
        if (min > max)
        {
            (max, min) = (min, max);
        }
        float dur = Mathf.Min(max - min, preferDuration);
        // A start before the gap puts the clip at the gap's left edge, and a start after it puts
        // the clip against the right edge.
        if (start < min) return new Vector2(min, min + dur);
        if (start > max) return new Vector2(max - dur, max);
        else
        {
            float end = Mathf.Min(start + dur, max);
            return new Vector2(end - dur, end);
        }
    }

    private void SetOrAddExitAnim(AnimationInfo anim)
    {
        // The exit has to start after the latest end among the entry and all Strong clips; 65535
        // is its upper bound.
        float lastValidTime = 0;
        if (entryAnim != null) lastValidTime = entryAnim.AnimateClip.end;
        if (Strong.Count > 0)
        {
            float strng = Mathf.Max(Strong.ConvertAll<float>(s => s.AnimateClip.end).ToArray());
            lastValidTime = Mathf.Max(lastValidTime, strng);
        }
        // An existing exit keeps its time range; only its AnimationInfo is replaced.
        if (exitAnim == null) exitAnim = createNew(anim, out ExitProperty, lastValidTime, 65535f);
        exitAnim.AnimateClip.AnimationInfo = anim;
    }

    private void SetOrAddStrongAnim(AnimationInfo anim)
    {
        // An emphasis clip already covering markedTime is reused and only gets the new
        // AnimationInfo.
        I3DAnimationClip anim_atThisTime = strongAnimations.Find(a => a.AnimateClip.PointIn(markedTime));
        {
            if (anim_atThisTime == null)
            {
                I3DAnimationClip blockingClip = null;
                // A new emphasis clip may not start inside the entry or exit; the user gets a
                // message box and nothing changes.
                if (entryAnim != null && entryAnim.AnimateClip.PointIn(markedTime)) blockingClip = Entry;
                else if (exitAnim != null && exitAnim.AnimateClip.PointIn(markedTime)) blockingClip = Exit;

                if (blockingClip != null)
                {
                    MessageBox.Show("无法创建动画,原因是: 与出场或退场动画有交集", "通知");
                    return;
                }
            }
        }

        if (anim_atThisTime == null)
        {
            // The gap runs from the latest end at or before markedTime (Strong ends plus entry
            // end) to the earliest start at or after it (Strong starts plus exit start). E.g.
            // Strong [1,1.5] and [4,4.5], entry end 0.5 and mark 2 give min 1.5, max 4 and a clip
            // (2, 2.5).
            List<float> starts = Strong.ConvertAll<float>(s => s.AnimateClip.start);
            List<float> ends = Strong.ConvertAll<float>(s => s.AnimateClip.end);
            if (exitAnim != null) starts.Add(exitAnim.AnimateClip.start);
            if (entryAnim != null) ends.Add(entryAnim.AnimateClip.end);
            float max = int.MaxValue, min = 0;
            ends.RemoveAll(t => t > markedTime); starts.RemoveAll(t => t < markedTime);
            if (starts.Count > 0) max = Mathf.Min(starts.ToArray());
            if (ends.Count > 0) min = Mathf.Max(ends.ToArray());
            anim_atThisTime = createNew(anim, out IPropertiesProvider provider, min, max);
            strongAnimations.Add(anim_atThisTime);
            StrongProperties.Add(provider);
        }
        anim_atThisTime.AnimateClip.AnimationInfo = anim;
    }

    private void SetOrAddEntryAnim(AnimationInfo anim)
    {
        // The entry must end before the earliest Strong start and the exit start; its lower bound
        // is 0.
        float max = int.MaxValue;
        if (exitAnim != null) max = exitAnim.AnimateClip.start;
        if (Strong.Count > 0)
        {
            float strng = Mathf.Min(Strong.ConvertAll<float>(s => s.AnimateClip.start).ToArray());
            max = Mathf.Min(max, strng);
        }
        // An existing entry keeps its range; only its AnimationInfo is replaced.
        if (entryAnim == null) entryAnim = createNew(anim, out EntryProperty, 0, max);
        entryAnim.AnimateClip.AnimationInfo = anim;
    }

    internal void Mark()
    {
        // Must run before UpdateAnimate adds clips, since new clips are fitted around this time.
        markedTime = Player.Time.time;
    }

    internal bool CanAnimate()
    {
        // False at or before the entry's start and at or after the exit's end; true when either
        // clip is absent.
        float time = Player.Time.time;
        if (Entry != null && Entry.AnimateClip.start >= time) return false;
        if (Exit != null && Exit.AnimateClip.end <= time) return false;
        return true;
    }

    public void Cancel()
    {
        Object.Destroy(transform.gameObject);
        TalbevikDebug.LogEditor("直接使用此方案取消放置不太友好", TalbevikDebugLogType.Normal_2);
    }

    public void Comfirm()
    {
    }

    public Vector3 GetEulerAngles()
    {
        return EulerAngles;
    }

    public Vector3 GetPosition()
    {
        return Position;
    }

    public float GetScale()
    {
        // Only the y scale is read; SetLocalScale writes the same clamped value uniformly to all
        // axes.
        return Mathf.Clamp(transform.localScale.y, 0.01f, 100f);
    }

    public Bounds ReComputeBounds()
    {
        // A fixed unit box centred half a unit up, no matter what the Transform's scale or content
        // is.
        return new Bounds(Vector3.up * 0.5f, Vector3.one);
    }

    public void SetEulerAngles(Vector3 angle)
    {
        EulerAngles = angle;
    }

    public void SetLocalScale(float scale)
    {
        scale = Mathf.Clamp(scale, 0.01f, 100f);
        transform.localScale = Vector3.one * scale;
    }

    public void SetPosition(Vector3 position)
    {
        Position = position;
    }
}
