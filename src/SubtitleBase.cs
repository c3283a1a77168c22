using UnityEngine;

/// <summary>
/// 字幕显示组件的基类，子类在 Start 里读入自己的字幕源。
/// </summary>
public abstract class SubtitleBase : MonoBehaviour
{
    protected virtual void Start()
    {
    }
}
