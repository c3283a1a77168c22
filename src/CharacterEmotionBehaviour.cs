/*
 * Plays a character's facial emotions and blinks on its Animator from timed ranges as the player
 * seeks. Emotion ranges live in this component's own list, while blinks come from the base clip
 * list; ApplySourceFile loads the emotions from the source file, and onFlushCall writes them back.
 * While the player runs, each seek sets target weights and eases the current weights toward them
 * before writing animator floats. When stopped, the weights are written at once. TryInitialize
 * attaches the component only when the animator has all three hide parameters.
 */
using Evravel.Data.Character;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vision.MovieDirector;
/// <summary>
/// the character emotion.
/// </summary>
public class CharacterEmotionBehaviour : CharacterBehaviourComponent<CharacterBlink>
{
    /// <summary>
    /// These are animator parameter names; TryInitialize requires all three, and k_blink is also
    /// the trigger fired for each blink.
    /// </summary>
    public const string k_blink = "_hide_blink";
    public const string k_angry = "_hide_angry";
    public const string k_happy = "_hide_happiness";
    public const string FeatureKeyword = "blink";


    /// <summary>
    /// List.Find returns the first match, so where ranges overlap, the emotion added earliest wins.
    /// </summary>
    public List<CharacterEmotion> emotions = new List<CharacterEmotion>();
    /// <summary>
    /// This holds the name of the emotion last applied; empty means the neutral default, where
    /// every known weight goes to zero.
    /// </summary>
    string updatedMotion = "";


    Animator animator;
    EmotionDetail[] faceEmotions;


    /// <summary>
    /// lerpRK holds the target weight for each animator float, and lerpCK holds the value last
    /// written for it.
    /// </summary>
    Dictionary<string, float> lerpRK = new Dictionary<string, float>();
    Dictionary<string, float> lerpCK = new Dictionary<string, float>();
    /// <summary>
    /// This is the fraction of the remaining gap closed per seek, so the fade rate depends on how
    /// often Seek runs; going from 0 toward 1, the value becomes 0.175, then about 0.32, then about
    /// 0.44.
    /// </summary>
    float lerpSpeed = 0.175f;

    public EmotionDetail[] FaceEmotions => faceEmotions;



    /// <summary>
    /// emotionsLevel counts edits made through the emotion methods, and onFlushCall copies it into
    /// emotionsRecorderLevel.
    /// </summary>
    int emotionsRecorderLevel = -1;
    int emotionsLevel = 0;

    public override void QuitPlay()
    {
        // Rebind returns the animator to its default state before the player seeks its current
        // time again.
        animator.Rebind();
        Player.Seek(Player.Time.time);
    }

    /// <summary>
    /// This is the end of the last fired blink plus 0.05 s; it resets to -1 whenever the player is
    /// not playing.
    /// </summary>
    float lastBlinkTime = -1;

    public override void Seek(float time)
    {
        SeekEmotion(time);
        SeekBlink(time);
    }

    public override void Init(VisionCharacter data)
    {
        // UpdateMotionUpdated looks up emotion names in this array, and First throws if none
        // matches.
        faceEmotions = data.Emotions.ToArray();
    }
    void SeekBlink(float time)
    {
        if(Player.isPlaying)
        {
            // Sorting by start time makes Find return the earliest blink range containing the
            // time.
            Sort(sortFlagsByStartTime);

            // One range fires only once: a blink from 3.0 to 3.15 seen at 3.05 sets lastBlinkTime
            // to 3.2, so seeks before 3.2 return here.
            if (lastBlinkTime > time)
                return;
            var blink = GetList().Find((CharacterBlink b) => {
                return b.PointIn(time);
            });
            if (blink != null)
            {
                animator.ResetTrigger(k_blink);
                animator.SetTrigger(k_blink);
                lastBlinkTime = blink.end+0.05f;
            }
        }
        else
        {
            lastBlinkTime = -1;
        }

    }
    public override void ApplySourceFile(VisionFileCharacter file)
    {
        base.ApplySourceFile(file);

        // Loading appends to emotions without clearing it, and entries that are not
        // CharacterEmotion become null through the as cast.
        var key = typeof(CharacterEmotion).Name;
        if (file.Datas.ContainsKey(key))
        {
            var flags = file.Datas[key];
            emotions.AddRange(flags.ConvertAll<CharacterEmotion>(i => i as CharacterEmotion));
        }
    }

    public override bool onFlushCall(VisionFileCharacter file, List<CharacterClipRange> lst)
    {
        var keyof = typeof(CharacterEmotion).Name;
        // The entry is created if missing and then fully replaced by the current emotions, so the
        // file holds exactly the in-memory list.
        if (!file.Datas.ContainsKey(keyof))
        {
            file.Datas.Add(keyof, new List<CharacterClipRange>());
        }
        bool diff = false;
        var eflags = file.Datas[keyof];
        eflags.Clear();
        eflags.AddRange(emotions);
        diff = true;

        emotionsRecorderLevel = emotionsLevel;

        // The non-short-circuit | still runs base.onFlushCall even though diff is already true, so
        // the result is true on every call.
        return base.onFlushCall(file, lst) | diff;
    }

    void SeekEmotion(float time)
    {
        if (Player.isPlaying)
        {
            // While playing, the active emotion only sets targets; the loops below ease each
            // current weight toward its target and write it.
            var emoDetail = emotions.Find(e => e.PointIn(time));
            if (emoDetail != null)
            {
                UpdateMotion(emoDetail.emotion);
            }
            else
            {
                UpdateMotion(string.Empty);
            }
            // Keys are copied first because setAnimatorFloatKey writes lerpCK entries, which could
            // break an enumeration over the live Keys collection.
            string[] ls = lerpCK.Keys.ToArray();
            foreach (string item in ls)
            {
                if (lerpRK.ContainsKey(item))
                {
                    lerpCK[item] = Mathf.Lerp(lerpCK[item],
                        lerpRK[item], lerpSpeed);
                }
            }
            foreach (string item in ls)
            {
                setAnimatorFloatKey(item, lerpCK[item]);
            }
        }
        else
        {
            // When not playing, the emotion is applied directly, and only when it differs from the
            // one applied last.
            var emoDetail = emotions.Find(e => e.PointIn(time));
            {
                string emotion = "";

                if (emoDetail != null)
                {
                    emotion = emoDetail.emotion;
                }
                if (updatedMotion != emotion)
                {
                    UpdateMotion(emotion);
                }
            }
        }
    }

    internal void SetDirtyEmotion()
    {
        emotionsLevel++;
    }

    /// <summary>
    /// The value is stored as the current weight as well as sent to the animator, so later lerps
    /// start from it.
    /// </summary>
    void setAnimatorFloatKey(string key, float value)
    {
        if (!lerpCK.ContainsKey(key))
            lerpCK.Add(key, value);
        lerpCK[key] = value;
        animator.SetFloat(key, value);
    }

    public void UpdateMotion(string emotion)
    {
        updatedMotion = emotion;
        // A null or empty name selects the neutral default.
        if(string.IsNullOrEmpty(emotion))
        {
            UpdateMotionDefault();
            return ;
        }
        UpdateMotionUpdated();
    }

    private void UpdateMotionUpdated()
    {
        // This depends on Init having filled faceEmotions, and it throws when updatedMotion
        // matches no entry.
        var workingEmotion = faceEmotions.First(fe => string.Equals(fe.name, updatedMotion));

        // When not playing, weights jump to their values; when playing, only targets change, and a
        // new parameter starts from a current value of 0 so it fades in.
        if (!Player.isPlaying)
        {
            foreach (var item in workingEmotion.values)
            {
                setAnimatorFloatKey(item.Name, item.value);
            }
        }
        else {

            foreach (var item in workingEmotion.values)
            {
                if (!lerpRK.ContainsKey(item.Name))
                {
                    lerpRK.Add(item.Name, 0);
                    if(!lerpCK.ContainsKey(item.Name))
                        lerpCK.Add(item.Name, 0);
                }
                    
                lerpRK[item.Name] = item.value;
            }
        }
        
    }

    private void UpdateMotionDefault()
    {
        // When not playing, every known current weight is zeroed at once; when playing, the
        // targets are zeroed, so the weights fade out over later seeks.
        if (!Player.isPlaying)
        {
            string[] ls = lerpCK.Keys.ToArray();
            foreach (string item in ls)
            {
                setAnimatorFloatKey(item, 0);
            }
        }
        else
        {
            string[] ls = lerpRK.Keys.ToArray();
            foreach (string item in ls)
            {
                lerpRK[item] = 0;
            }
        }
    }

    /// <summary>
    /// Fills gaps in the blink list with one blink per 3 s window up to Player.CaptureMaxLength,
    /// using a sorted copy to track blinks that already exist.
    /// </summary>
    internal void AddAutoBlink()
    {
        List<CharacterBlink> clone = new List<CharacterBlink>(GetList());
        clone.Sort(sortFlagsByStartTime);

        float beginTime = 0;

        // This caps the iterations at about one per two seconds of capture, plus two; for example,
        // a CaptureMaxLength of 20 gives 12.
        int range = Player.CaptureMaxLength / 2 + 2;

        System.Func<float> randomNext = () => { return 3; };
        for (int i = 0; i < range; i++)
        {
            float stepTime = randomNext();

            float from = beginTime;
            float to = beginTime + stepTime;
            // Blinks already starting inside the window move beginTime to the latest such start
            // and leave the copy, so no blink is added there.
            var flgs = clone.FindAll((c) => { return c.start >= from && c.start <= to; });
            if (flgs.Count > 0)
            {
                beginTime = Mathf.Max(flgs.ConvertAll(c => c.start).ToArray());
                clone.RemoveWhere(flgs.Contains);
            }
            else {
                // The new blink goes at mid-window: with beginTime 0 and a step of 3, it spans 1.5
                // to 1.65, and beginTime becomes 3.
                float length = from + stepTime * 0.5f;
                if (length > Player.CaptureMaxLength)
                {
                    break;
                }
                else
                {
                   
                    var blink = new CharacterBlink()
                    {
                        start = length,
                        end = length + 0.15f,
                    };
                    GetList().Add(blink);


                    SetDirty();
                    beginTime = to;
                    if(beginTime > Player.CaptureMaxLength)
                    {
                        // Setting range to -1 ends the loop once beginTime passes the capture
                        // length.
                        range = -1;//exit
                    }
                }

            }


        }
    }

    int sortFlagsByStartTime(CharacterClipRange x, CharacterClipRange y)
    {
        return x.start.CompareTo(y.start);
    }



    public static CharacterEmotionBehaviour TryInitialize(CharacterBehaviour anim)
    {
        // Returns null when the behaviour has no animator; otherwise the component is attached and
        // passed through Init only if all three hide parameters exist.
        var pars = anim.GetAnimator()?.parameters;
        if (pars == null)
            return null;
        var keys = pars.ToList().ConvertAll(p => p.name).ToList();

        if (keys.Contains(k_angry)
            && keys.Contains(k_blink)
            && keys.Contains(k_happy))
        {
            var aa = VisionHelper.RawComponent<CharacterEmotionBehaviour>(anim);
            aa.Init(anim);
            return aa;
        }
        return null;
    }

    /// <summary>
    /// Unlike the overload above, this overload returns the component without calling Init.
    /// </summary>
    public static CharacterEmotionBehaviour TryInitialize(Animator anim)
    {
        var pars = anim.parameters;
        var keys = pars.ToList().ConvertAll(p => p.name).ToList();
        if (keys.Contains(k_angry)
           && keys.Contains(k_blink)
           && keys.Contains(k_happy))
        {
            return VisionHelper.RawComponent<CharacterEmotionBehaviour>(anim);
        }
        return null;
    }

    internal void AddEmotionOrder(string emo, float beginTime)
    {
        // If an emotion already covers beginTime, only its name changes; otherwise a new range of
        // at most 1 s is added.
        var findCurrent=emotions.Find(e=>e.PointIn(beginTime));
        if (findCurrent != null)
        {
            findCurrent.emotion = emo;
        }
        else
        {
            float span = 1;
            float start = beginTime;
            float end = beginTime + span;

            var findNextit = emotions.FindAll(e => e.start > start);
            if (findNextit.Count > 0)
            {
                float nextStart = Mathf.Min(findNextit.ConvertAll(e => e.start).ToArray());
                // The end stays 0.1 s before the next range: adding at 5.0 with a range starting
                // at 5.6 gives an end of 5.5.
                if(end > nextStart - 0.1f)
                {
                    end = nextStart - 0.1f;
                }
            }


            // Only a new range counts as an edit, while renaming an existing one leaves
            // emotionsLevel unchanged.
            emotionsLevel++;
            emotions.Add(new CharacterEmotion()
            {
               start=start,
                end=end,
                emotion=emo
            });
        }
        
    }

    protected override void onInitialized()
    {
        // Seek, QuitPlay and the weight updates use this animator, so this method must run before
        // them.
        animator = GetComponent<Animator>();
    }
}
