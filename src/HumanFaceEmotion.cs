using System;

/// <summary>
/// Marked obsolete with error true, so any use fails to compile.
/// </summary>
[Obsolete("不在内置选项中", true)]
public enum HumanFaceEmotion
{
    /// <summary>
    /// 平静
    /// </summary>
    Peaceful = 1,
    /// <summary>
    /// 愤怒 面部表情档 负值 
    /// </summary>
    Angry = -1,
    /// <summary>
    /// 标准
    /// </summary>
    Normal = 0,
    /// <summary>
    /// 悲伤 档 负值
    /// </summary>
    Sad = -2,
    /// <summary>
    /// 愉快 档 正值
    /// </summary>
    Happy = 2
}
