/*
 * Shows the active subtitle in a full-size InputField that stays disabled until a double click or
 * EnableEdit turns it on and sets IsBlocked. Ending the edit writes the text into the active
 * subtitle, or has SubtitlePlayer create one when none is active. It then disables the field,
 * clears IsBlocked and tells the player that the subtitles changed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用 UGUI 的 InputField 和 Text 显示、编辑字幕。
/// </summary>
public class SubtitleMDUGUI : SubtitleSampleObject
{
    [SerializeField]
    InputField input;

    internal override void INIT()
    {
        input = GetComponentInChildren<InputField>();
        var txt = GetComponentInChildren<Text>();
        txt.alignment = TextAnchor.LowerCenter;
        input.textComponent = txt;
        Rect.anchorMax = Vector2.one;
        Rect.anchorMin = Vector2.zero;
        // Anchors at the parent's corners with zero offsets make the object fill its parent.
        Rect.offsetMax = Rect.offsetMin = Vector2.zero;
        // 编辑模式之前输入框保持关闭，单击只是选中。
        input.enabled = false;
        input.onEndEdit.AddListener(TrySubmitText);
    }

    public override void SetParagraph(Subtitle lines)
    {
        base.SetParagraph(lines);
        input.text = ActiveSubtitle == null ? string.Empty : ActiveSubtitle.content;
    }

    void TrySubmitText(string text)
    {
        // 当前时间没有字幕时，提交的文字在播放头处新建一条。
        if (ActiveSubtitle == null)
        {
            SubtitlePlayer.GetInstance().SetString(text);
        }
        else
        {
            ActiveSubtitle.content = text;
        }
        IsBlocked = false;
        input.enabled = false;
        SubtitlePlayer.singleton.OnSubtitleChange();
    }

    protected override void OnDoubleClick()
    {
        IsBlocked = true;
        input.enabled = true;
        input.ActivateInputField();
    }

    internal override void EnableEdit()
    {
        OnDoubleClick();
    }
}
