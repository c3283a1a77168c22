using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 翻页控件: Page 从 1 开始, 不超过 MaxCount (至少 1 页); 页码改变时发出 onPageChanged.
/// </summary>
public class VisionPageProvider : MonoBehaviour
{
    [SerializeField] private Button previous;
    [SerializeField] private Button next;
    [SerializeField] private Text pageText;

    public UnityIntEvent onPageChanged = new UnityIntEvent();

    public int Page { get; private set; } = 1;

    public int MaxCount { get; private set; } = 1;

    private void Start()
    {
        if (previous) previous.onClick.AddListener(() => SetPage(Page - 1));
        if (next) next.onClick.AddListener(() => SetPage(Page + 1));
        UpdateText();
    }

    /// <summary>
    /// 更新总页数; 当前页超出时退到最后一页.
    /// </summary>
    public void UpdateMaxCount(int count)
    {
        MaxCount = Mathf.Max(1, count);
        if (Page > MaxCount)
        {
            SetPage(MaxCount);
        }
        UpdateText();
    }

    /// <summary>
    /// 跳到第 page 页 (限制在 1..MaxCount); 页码变了才发出 onPageChanged.
    /// </summary>
    public void SetPage(int page)
    {
        page = Mathf.Clamp(page, 1, MaxCount);
        if (page == Page) return;
        Page = page;
        UpdateText();
        onPageChanged.Invoke(Page);
    }

    private void UpdateText()
    {
        if (pageText) pageText.text = $"{Page}/{MaxCount}";
    }
}
