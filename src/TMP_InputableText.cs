using TMPro;

/// <summary>
/// 可以直接输入的 TMP 文本框. 编辑器按 isFocused 判断是否正在打字, 打字时不响应快捷键.
/// </summary>
public class TMP_InputableText : TMP_InputField
{
}
