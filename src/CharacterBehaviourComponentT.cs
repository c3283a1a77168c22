/*
 * Keeps a module's clip list in memory. ApplySourceFile refills it from the file's contents of
 * type T. onFlushCall copies it back into the file's list when they differ. ComputeVersion adds a
 * dirty counter to each clip's version, so any edit changes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 编辑一种片段 T 的角色模块：片段列表从角色文件中 T 的名字下读入，保存时写回。
/// </summary>
public abstract class CharacterBehaviourComponent<T> : CharacterBehaviourComponent where T : CharacterClipRange
{
    private readonly List<T> list = new List<T>();
    private int dirtyLevel;

    public List<T> GetList()
    {
        return list;
    }

    public void Sort(Comparison<T> comparison)
    {
        list.Sort(comparison);
    }

    /// <summary>
    /// 标记模块数据已改动，下次保存时版本号不同，文件会被重写。
    /// </summary>
    public void SetDirty()
    {
        dirtyLevel++;
    }

    public override void ApplySourceFile(VisionFileCharacter file)
    {
        list.Clear();
        // OfType drops any entry that is not a T.
        list.AddRange(file.GetContents<T>().OfType<T>());
    }

    /// <summary>
    /// 文件中的列表与模块的列表内容不同（按引用逐个比较）时，用模块的列表替换它。
    /// </summary>
    public override bool onFlushCall(VisionFileCharacter file, List<CharacterClipRange> lst)
    {
        // Order matters: the same clips in a different order count as a change and are written
        // back.
        if (lst.SequenceEqual(list))
        {
            return false;
        }
        lst.Clear();
        lst.AddRange(list);
        return true;
    }

    /// <summary>
    /// 标记次数加上各片段自己的版本号。
    /// </summary>
    public override int ComputeVersion()
    {
        int version = dirtyLevel;
        foreach (var clip in list)
        {
            version += clip.version;
        }
        return version;
    }
}
