/*
 * Wraps an InputField, sends each edit and each end of editing as a trimmed keyword, and lets
 * Clear reset the text without events by raising a flag around the assignment.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搜索框: 输入时发出 OnKeyWordChanged, 结束编辑时发出 OnKeywordSubmit, 参数是去掉首尾空白的关键字.
/// </summary>
public class VisionSearchField : MonoBehaviour
{
    [SerializeField] private InputField input;

    public UnityStringEvent OnKeyWordChanged = new UnityStringEvent();
    public UnityStringEvent OnKeywordSubmit = new UnityStringEvent();

    private bool clearing;

    /// <summary>
    /// 当前关键字, 去掉首尾空白; 没有输入时为空字符串.
    /// </summary>
    public string Keyword => input == null || input.text == null ? string.Empty : input.text.Trim();

    private void Awake()
    {
        if (input == null) return;
        input.onValueChanged.AddListener(_ => { if (!clearing) OnKeyWordChanged.Invoke(Keyword); });
        input.onEndEdit.AddListener(_ => { if (!clearing) OnKeywordSubmit.Invoke(Keyword); });
    }

    /// <summary>
    /// 清空关键字, 不发出事件.
    /// </summary>
    public void Clear()
    {
        if (input == null) return;
        // Assigning the text raises onValueChanged, and the listeners skip it while this flag is
        // set; the flag is reset right after the assignment.
        clearing = true;
        input.text = string.Empty;
        clearing = false;
    }
}
