/*
 * Serves as the base for on-screen subtitle objects. It keeps the subtitle currently shown,
 * switches raycast reception on all child graphics (inactive ones included), and shows or hides
 * the object by activating its GameObject. Its configuration file is the player's shared Srt.
 */
using UnityEngine.UI;
using Vision.MovieDirector;

/// <summary>
/// 屏幕上显示当前字幕的对象。单击选中，双击进入编辑；编辑时 IsBlocked 为真，拖动区域被禁止。
/// </summary>
public abstract class SubtitleSampleObject : SceneObjectScreen
{
    /// <summary>
    /// 正在显示的字幕，当前时间没有字幕时为 null。
    /// </summary>
    public Subtitle ActiveSubtitle { get; private set; }

    /// <summary>
    /// Mirrors IsBlocked, which subclasses set while the text is being edited.
    /// </summary>
    public bool isFieldEditing => IsBlocked;

    /// <summary>
    /// 子物体的组件都加好之后调用一次。
    /// </summary>
    internal abstract void INIT();

    internal abstract void EnableEdit();

    public virtual void SetParagraph(Subtitle lines)
    {
        ActiveSubtitle = lines;
    }

    /// <summary>
    /// 不可交互时所有图形都不接收射线，点击会穿过字幕。
    /// </summary>
    internal void SetInteractable(bool value)
    {
        foreach (var graphic in GetComponentsInChildren<Graphic>(true))
        {
            graphic.raycastTarget = value;
        }
    }

    internal void Enable()
    {
        gameObject.SetActive(true);
    }

    internal void Disable()
    {
        gameObject.SetActive(false);
    }

    internal override VisionFile GetConfigFile()
    {
        return SubtitlePlayer.Srt;
    }
}
