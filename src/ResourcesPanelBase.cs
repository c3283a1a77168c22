using UnityEngine;

/// <summary>
/// 资源面板的基类; ResourcesPanelDrawer 每次只显示其中一个面板.
/// </summary>
public class ResourcesPanelBase : MonoBehaviour
{
    /// <summary>
    /// 子类在这里初始化; 显示与否由 ResourcesPanelDrawer 决定, 这里不改变.
    /// </summary>
    protected virtual void Start()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
