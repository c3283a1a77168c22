/*
 * Shows one AnimateTransformAnimate's clips on a TimelineAutoType and sends timeline edits back to
 * it. SetTimeline has to run before SetTarget, because SetTarget writes the title onto the
 * timeline. SetDirty only sets a flag, and the redraw happens in Update at most once per frame. A
 * timeline flush saves the target's config, and Delete maps a ClipRange back to its clip.
 */
using UnityEngine;
public class AnimateTransformAnimateTimelineBinder : MonoBehaviour, TimelineAutoTypeClipHandler
{
    readonly string spritePrefix = "anim_3d_icon_";
    readonly string colorPrefix = "anim_3d_color_";
    AnimateTransformAnimate target;
    TimelineAutoType timeline;
    bool isDirty;

    void Update()
    {
        if (isDirty) RedrawTimeline();
    }

    private void EnableTimeline()
    {
        timeline.gameObject.SetActive(true);
    }

    private void DisableTimeline()
    {
        timeline.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds from scratch: entry, then Strong paired by index with StrongProperties, then exit.
    /// Sprite and colour keys are the prefixes plus "entry_anim", "strong_anim" or "exit_anim".
    /// </summary>
    private void RedrawTimeline()
    {
        timeline.Clear();
        if (target.Entry != null) timeline.DrawClip(target.Entry.AnimateClip, target.Entry.AnimateClip.AnimationInfo.Name, Global.Data.GetSpriteByName(spritePrefix + "entry_anim"), TimelineAutoType.Colors[colorPrefix + "entry_anim"], target.EntryProperty);
        for (int i = 0, cnt = target.Strong.Count; i < cnt; i++)
        {
            I3DAnimationClip strong = target.Strong[i];
            IPropertiesProvider strongproperty = target.StrongProperties[i];
            timeline.DrawClip(strong.AnimateClip, strong.AnimateClip.AnimationInfo.Name, Global.Data.GetSpriteByName(spritePrefix + "strong_anim"), TimelineAutoType.Colors[colorPrefix + "strong_anim"], strongproperty);
        }
        if (target.Exit != null) timeline.DrawClip(target.Exit.AnimateClip, target.Exit.AnimateClip.AnimationInfo.Name, Global.Data.GetSpriteByName(spritePrefix + "exit_anim"), TimelineAutoType.Colors[colorPrefix + "exit_anim"], target.ExitProperty);
        isDirty = false;
    }

    internal void SetTarget(AnimateTransformAnimate transAnim)
    {
        target = transAnim;
        timeline.SetTitle(target.GetDisplayName());
    }

    internal void SetTimeline(TimelineAutoType tl)
    {
        timeline = tl;
        timeline.onFlush = onTimelineFlushCallback;
        timeline.SetHandler(this);
    }

    void onTimelineFlushCallback()
    {
        target.SaveFile();
    }

    internal void SetDirty()
    {
        isDirty = true;
        if (!gameObject.activeInHierarchy)
        {
            // Unity does not call Update on an inactive object, so the redraw runs right away
            // here.
            Update();
        }
    }

    internal void Release()
    {
        timeline.Release();
        Debug.Log("Release timeline binder AnimateTransformAnimateTimelineBinder");
    }

    public void Delete(ClipRange clip)
    {
        if (clip == null)
        {
            TalbevikDebug.LogError($"Delete an unknow obj:{clip}");
            return;
        }

        // ClipRange is matched by reference against entry, exit and then Strong. target.Remove
        // then calls animStateChanged, which updates the timeline registration.
        if (target?.Entry?.AnimateClip == clip)
        {
            target.Remove(target.Entry);
            return;
        }
        if (target?.Exit?.AnimateClip == clip)
        {
            target.Remove(target.Exit);
            return;
        }

        var anim = target.Strong.Find(a => a.AnimateClip == clip);
        if (anim != null)
        {
            target.Remove(anim);
            return;
        }
        TalbevikDebug.LogError($"Delete an unknow obj:{clip}");
    }
}
