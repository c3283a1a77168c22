/*
 * Drives a character Animator from motion clips. Each state name doubles as a trigger, and
 * setNewState tracks the current name, resets the previous trigger, sets the new one, and fetches
 * state info from the CharacterMotionBehaviour. Smooth cross-fades at normal speed when the state
 * changes. Flash freezes the animator at speed 0 and jumps to a normalized time computed from the
 * clip start. Idle uses the behaviour's default motion, cross-fading while playing or placing the
 * pose by time when stopped.
 */
using Evravel.Data.Character;
using UnityEngine;

public class UnityAnimatorUpdator
{
    public UnityAnimatorUpdator(Animator anim, CharacterMotionBehaviour com)
    {
        behaviour = com;
        this.anim = anim;
        // Root motion is off and the speed is 0, so the animator moves only after one of these
        // methods sets a speed.
        anim.applyRootMotion = false;
        anim.speed = 0;
    }

    CharacterMotionBehaviour behaviour;
    Animator anim;
    /// <summary>
    /// This is the last triggered state name, which setNewState compares to detect a switch.
    /// </summary>
    string updatedState = string.Empty;

    AnimationStateInfo defaultMotionInfo;
    bool hasAnimationInfo;



    AnimationStateInfo updatedStateInfo;

    int lastSwFrame;

    public void Smooth(CharacterMotion motion,float t)
    {
        anim.speed = 1;
        bool loop = motion.loopAnimate;
        bool sw = setNewState(motion.motion);

        // This is the number of seconds since the clip started.
        float normalizeTime = t - motion.start;
        
        if(sw && hasAnimationInfo)
        {
           
            if (normalizeTime < 0)
                normalizeTime = 0;
            if(loop)
            {
                float animationTime = normalizeTime
                    / updatedStateInfo.destinationState.length % 1;
            }
            else
            {
                float animationTime = normalizeTime
                   / updatedStateInfo.destinationState.length;
                Mathf.Clamp01(animationTime);
            }
          

            // The cross-fade of 0.25 s happens only on the call that switches state; later calls
            // with the same motion leave the animator running.
            anim.CrossFade(updatedStateInfo.stateName, 0.25f);
        }
    }

    public void Flash(CharacterMotion motion,float t)
    {
        setNewState(motion.motion);

        anim.speed = 0;
        bool loop = motion.loopAnimate;
        float normalizeTime = t - motion.start;

        if (hasAnimationInfo)
        {
            float animationTime = 0;
            
            if (normalizeTime < 0)
                normalizeTime = 0;
            // Looping clips wrap: 5 s into a 2 s clip gives 2.5 % 1 = 0.5, while non-looping clips
            // clamp to 1 and hold the last frame.
            if (loop)
            {
                animationTime = normalizeTime
                    / updatedStateInfo.destinationState.length % 1;
            }
            else
            {
                animationTime = Mathf.Clamp01(normalizeTime
                   / updatedStateInfo.destinationState.length);
            }


            // The state plays on layer 0 at that normalized time, and with speed 0 the pose stays
            // there.
            anim.Play(updatedStateInfo.stateName, 0, animationTime);

        }
    }

    public void Idle(bool isPlaying,float time)
    {
        string updatedDM = behaviour.GetDefaultMotion();

        // The cached default motion info is refreshed only when the default name changes.
        if (defaultMotionInfo == null || !defaultMotionInfo.isNameEquals(updatedDM))
        {
            behaviour.tryFindAnimationState(updatedDM, out defaultMotionInfo);
        }
        bool sw = setNewState(updatedDM);

        if (isPlaying)
        {
            anim.speed = 1;
            if (sw && hasAnimationInfo)
            {
                anim.CrossFade(updatedStateInfo.stateName, 0.1f);
            }
        }
        else
        {

            anim.speed = 0;
            if (defaultMotionInfo != null)
            {
                if(sw)
                {
                    float clipLength = defaultMotionInfo.destinationState.length;

                    float clipTime = time;
                    // When stopped, time wraps by the clip length on a switch: time 7 with a 3 s
                    // clip gives 7/3 % 1 ≈ 0.33.
                    float animationTime = clipTime
                        / updatedStateInfo.destinationState.length % 1;

                    anim.Play(updatedStateInfo.stateName, 0, animationTime);
                }
                   
            }
               
        }
    }

    bool setNewState(string stateName)
    {
        // Returning false for the same name leaves the triggers alone, so callers can invoke this
        // on every update.
        if (string.Equals(updatedState, stateName))
            return false;

        lastSwFrame = Time.frameCount;
        hasAnimationInfo = behaviour.tryFindAnimationState(stateName, out updatedStateInfo);
        if (!string.IsNullOrEmpty(updatedState))
        {
            // Resetting the previous trigger keeps it from staying pending once the new one is
            // set.
            anim.ResetTrigger(updatedState);
        }
        updatedState = stateName;
        anim.SetTrigger(updatedState);
        return true;
    }

    public Animator GetAnimator()
    {
        return anim;
    }

    internal void UpdateState(string trigger)
    {
        anim?.SetTrigger(trigger);
    }

    internal void PlayStateName(string stateName)
    {
        anim.speed = 1;
        anim.SetTrigger(stateName);
    }
}
