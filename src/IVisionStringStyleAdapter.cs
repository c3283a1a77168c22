using TMPro;
using UnityEngine;

/// <summary>
/// 正在编辑的文本对象: 屏幕区域文本编辑器通过它改字号, 样式, 对齐和颜色.
/// </summary>
public interface IVisionStringStyleAdapter
{
    /// <summary>
    /// 切换列表显示, 返回实际的状态.
    /// </summary>
    bool ListObject(bool value);

    /// <summary>
    /// 字号加上 value (可为负).
    /// </summary>
    void AddSize(float value);

    void SetTextStyle(FontStyles style);

    void SetAlign(VisionTextAlignment alignment);

    void SetColor(Color color);
}
