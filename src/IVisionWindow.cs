using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器窗口的基类. 窗口显示期间 AnyWindowActived 为 true, 编辑器此时不处理场景输入.
/// </summary>
public class IVisionWindow : MonoBehaviour
{
    private static readonly HashSet<IVisionWindow> actived = new HashSet<IVisionWindow>();

    [SerializeField]
    private Text titleText;

    /// <summary>
    /// 标题栏的关闭按钮, 点击隐藏窗口.
    /// </summary>
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// 是否有窗口正在显示.
    /// </summary>
    public static bool AnyWindowActived
    {
        get
        {
            actived.RemoveWhere(w => !w);
            return actived.Count > 0;
        }
    }

    /// <summary>
    /// 绑定关闭按钮; 子类在此绑定自己的按钮等, 需调用 base.Start().
    /// </summary>
    protected virtual void Start()
    {
        if (closeButton) closeButton.onClick.AddListener(Deactive);
    }

    protected virtual void OnEnable()
    {
        actived.Add(this);
    }

    protected virtual void OnDisable()
    {
        actived.Remove(this);
    }

    /// <summary>
    /// 有标题栏文字时显示窗口标题.
    /// </summary>
    public void SetTitle(string title)
    {
        if (titleText) titleText.text = title;
    }

    /// <summary>
    /// 显示或隐藏关闭按钮, 例如要用户先读完通知.
    /// </summary>
    public void SetCloseButtonActive(bool active)
    {
        if (closeButton) closeButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// 显示窗口并放到同级最上层.
    /// </summary>
    public virtual void Active()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// 隐藏窗口.
    /// </summary>
    public virtual void Deactive()
    {
        gameObject.SetActive(false);
    }
}
