using UnityEngine;

/// <summary>
/// 界面上只有一个的组件: 醒来时记为 singleton, 销毁时清掉; 组件还没醒来时 singleton 为 null.
/// </summary>
public class MonoUISingleton<T> : MonoBehaviour where T : MonoUISingleton<T>
{
    protected static T singleton;

    protected virtual void Awake()
    {
        singleton = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (singleton == this)
        {
            singleton = null;
        }
    }
}
