using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色的一个功能模块（动作、移动、对话、说话、表情……），挂在角色物体上，由 CharacterBehaviour
/// 统一调用 Prepare、Seek、QuitPlay，并在保存时把自己的片段写回角色文件。
/// </summary>
public abstract class CharacterBehaviourComponent : MonoBehaviour
{
    protected CharacterBehaviour ctrl;

    /// <summary>
    /// 绑定所属角色，然后调用 onInitialized。
    /// </summary>
    public void Init(CharacterBehaviour ctrl)
    {
        this.ctrl = ctrl;
        onInitialized();
    }

    protected virtual void onInitialized()
    {
    }

    /// <summary>
    /// 角色资源的数据（动作、表情……）读入后调用。
    /// </summary>
    public virtual void Init(VisionCharacter data)
    {
    }

    public virtual void Prepare()
    {
    }

    public virtual void QuitPlay()
    {
    }

    public virtual void Seek(float time)
    {
    }

    /// <summary>
    /// 从角色文件读入本模块的片段。
    /// </summary>
    public abstract void ApplySourceFile(VisionFileCharacter file);

    /// <summary>
    /// 保存前把本模块的片段写进文件中的列表 lst，有改动时返回 true。
    /// </summary>
    public abstract bool onFlushCall(VisionFileCharacter file, List<CharacterClipRange> lst);

    /// <summary>
    /// 本模块数据的版本号，任何改动都会让它变化。
    /// </summary>
    public abstract int ComputeVersion();
}
