/*
 * On each seek, sets the Animator's mouth-shape bool from whether a speak clip, or a dialog clip
 * when sync is on, covers the time, and clears it when playback stops.
 */
using UnityEngine;

/// <summary>
/// 角色的说话（口型）模块：在说话片段里，或开启同步时在对话片段里，动画器的口型开关为真。
/// </summary>
public class CharacterSpeakingBehaviour : CharacterBehaviourComponent<CharacterSpeakOrder>
{
    /// <summary>
    /// 口型参数，按其它隐藏参数的命名方式取 "_hide_" 加特性名 mouthshape。
    /// </summary>
    public const string k_speaking = "_hide_" + "mouthshape";

    /// <summary>
    /// 为真时对话片段也让角色动嘴。
    /// </summary>
    public bool SyncDialogContent;

    Animator animator;
    bool speaking;

    protected override void onInitialized()
    {
        animator = GetComponent<Animator>();
    }

    public override void Seek(float time)
    {
        bool value = GetList().Exists(s => s.PointIn(time));
        if (!value && SyncDialogContent)
        {
            var dialogs = ctrl.Get<CharacterDialogContent>();
            value = dialogs != null && dialogs.Exists(d => d.PointIn(time));
        }
        SetSpeaking(value);
    }

    public override void QuitPlay()
    {
        SetSpeaking(false);
    }

    void SetSpeaking(bool value)
    {
        // Writes only on change. The cached flag starts false, so seeks that stay false never
        // touch the animator.
        if (speaking == value || !animator)
        {
            return;
        }
        speaking = value;
        animator.SetBool(k_speaking, value);
    }
}
