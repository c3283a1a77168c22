/*
 * Drives the character's Animator from motion clips. Seek finds the first clip covering the time
 * and has the updator blend to it while playing, jump to it while paused, or go idle when no clip
 * covers the time. Animation states come from the character resource, and the motion catalog comes
 * from Init. The class also infers animator features from parameter names and can add a walking
 * clip over a new movement path.
 */
using System;
using System.Collections.Generic;
using Evravel.Data.Character;
using UnityEngine;

/// <summary>
/// 角色的动作模块：片段是动作（CharacterMotion），动画器的状态来自角色资源；没有动作的时间播放默认动作。
/// </summary>
public class CharacterMotionBehaviour : CharacterBehaviourComponent<CharacterMotion>
{
    /// <summary>
    /// 关键字含有其中之一的动作用作走路动作。
    /// </summary>
    static readonly string[] walkKeywords = { "walk", "走" };

    /// <summary>
    /// Stays an empty list until ReloadAnimatoinStates runs, so lookups before then find nothing
    /// instead of throwing.
    /// </summary>
    List<AnimationStateInfo> states = new List<AnimationStateInfo>();
    List<VisionCharacterMotion> motions = new List<VisionCharacterMotion>();
    UnityAnimatorUpdator updator;

    protected override void onInitialized()
    {
        var animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            // Without an Animator in the children, no updator is created, and Seek, PlayState and
            // DoString do nothing.
            updator = new UnityAnimatorUpdator(animator, this);
        }
    }

    public override void Init(VisionCharacter data)
    {
        motions = data.Motions ?? new List<VisionCharacterMotion>();
    }

    internal void ReloadAnimatoinStates(ResourceContentCharacter reference)
    {
        states = reference.animationInfos ?? new List<AnimationStateInfo>();
    }

    /// <summary>
    /// 按状态名、触发条件或动作片段名找动画状态。
    /// </summary>
    public bool tryFindAnimationState(string name, out AnimationStateInfo info)
    {
        info = states.Find(s => s.isNameEquals(name));
        return info != null;
    }

    internal AnimationClipInfo GetAnimation(string motion)
    {
        AnimationStateInfo info;
        return tryFindAnimationState(motion, out info) ? info.destinationState : null;
    }

    /// <summary>
    /// 角色文件里设的待机动作，没设时用第一个动画状态。
    /// </summary>
    internal string GetDefaultMotion()
    {
        var motion = ctrl.ReferenceFile?.GetBaseMotion();
        if (string.IsNullOrEmpty(motion) && states.Count > 0)
        {
            // Falls back to the first state's condition; with no states and no base motion, the
            // result stays null or empty.
            motion = states[0].condition;
        }
        return motion;
    }

    CharacterMotion MotionAt(float time)
    {
        // Clip ranges are half-open: a clip from 2 to 5 covers 2 but not 5, and the first matching
        // clip in list order wins.
        return GetList().Find(m => m.start <= time && time < m.end);
    }

    public override void Seek(float time)
    {
        if (updator == null)
        {
            return;
        }
        var motion = MotionAt(time);
        if (motion == null)
        {
            updator.Idle(Player.isPlaying, time);
        }
        else if (Player.isPlaying)
        {
            updator.Smooth(motion, time);
        }
        else
        {
            updator.Flash(motion, time);
        }
    }

    internal void PlayState(string stateName)
    {
        updator?.PlayStateName(stateName);
    }

    internal void DoString(string trigger)
    {
        updator?.UpdateState(trigger);
    }

    internal bool alradyHasMotion()
    {
        return MotionAt(Player.Time.time) != null;
    }

    /// <summary>
    /// 打开动作窗口，选中的动作替换当前时间上的动作。
    /// </summary>
    internal void ChangeAnimateAtTime()
    {
        var current = MotionAt(Player.Time.time);
        if (current == null)
        {
            return;
        }
        VAEditor.CharAnimationsWindow.RenewAnimate(ctrl, (motion) =>
        {
            // Runs only after the window returns a choice; bumping both the clip version and the
            // dirty counter marks the change for saving.
            current.motion = motion;
            current.version++;
            SetDirty();
        }, current.motion);
    }

    internal void AddMotion(string motion, float start, float end)
    {
        AnimationStateInfo info;
        // A known state builds the clip from its info; an unknown name still gets a clip with
        // speed 1 that stores only the name.
        var clip = tryFindAnimationState(motion, out info) ? new CharacterMotion(info) : new CharacterMotion { motion = motion, speed = 1 };
        clip.start = start;
        clip.end = end;
        GetList().Add(clip);
        SetDirty();
    }

    /// <summary>
    /// 资源没有写明特性时，从动画器的参数推断：眨眼、表情、口型参数齐全就有对应特性，有触发参数就能用触发控制。
    /// </summary>
    internal List<string> TestAnimateFeatures()
    {
        var features = new List<string>();
        var animator = updator?.GetAnimator();
        if (!animator)
        {
            return features;
        }
        var names = new List<string>();
        bool hasTrigger = false;
        foreach (var p in animator.parameters)
        {
            names.Add(p.name);
            // A single trigger parameter of any name is enough for the trigger feature.
            hasTrigger |= p.type == AnimatorControllerParameterType.Trigger;
        }
        if (hasTrigger)
        {
            features.Add(VisionCharacter.FEATURE_TRIGGER_ANIM);
        }
        if (names.Contains(CharacterEmotionBehaviour.k_blink))
        {
            features.Add(VisionCharacter.FEATURE_BLINK);
        }
        // Emotion needs both the angry and the happy parameters.
        if (names.Contains(CharacterEmotionBehaviour.k_angry) && names.Contains(CharacterEmotionBehaviour.k_happy))
        {
            features.Add(VisionCharacter.FEATURE_EMOTION);
        }
        if (names.Contains(CharacterSpeakingBehaviour.k_speaking))
        {
            features.Add(VisionCharacter.FEATURE_MOUTH_SHAPE);
        }
        return features;
    }

    /// <summary>
    /// 新的移动路径上还没有任何动作时，给整段路径加上走路动作，然后调用 callback。
    /// </summary>
    internal void CheckAnimateForNavi(CharacterMotivate nav, Action callback)
    {
        // Only paths with keys, a positive length and no overlapping motion get a walk clip; the
        // callback runs in every case.
        if (nav.Keys.Count > 0 && nav.end > nav.start && !GetList().Exists(m => m.Cross(nav)))
        {
            // Uses the first catalog motion with a keyword exactly equal to one of the walk
            // keywords, with case-sensitive whole-string matching.
            var walk = motions.Find(m => m.keywords != null && Array.Exists(m.keywords, k => Array.IndexOf(walkKeywords, k) >= 0));
            if (walk != null)
            {
                AddMotion(walk.triggerName, nav.start, nav.end);
            }
        }
        callback?.Invoke();
    }
}
