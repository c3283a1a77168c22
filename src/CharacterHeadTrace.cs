/*
 * Manages the speech bubbles above a character. Each dialog content gets one bubble, created
 * lazily from a named prefab and cached by its source content. DisplayDialog hides the bubble
 * currently displayed before activating the new one, and plays the entrance animation only while
 * no dialog is being edited. ChangeNewDialogStyle destroys the cached bubble and recreates it, so
 * a changed dialogID takes effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色头顶的对话气泡位置：每段对话一个气泡，样式按对话的 dialogID 取编辑器的命名预制体。
/// 同一时间只显示一个气泡。
/// </summary>
public class CharacterHeadTrace : MonoBehaviour
{
    const string DefaultDialogID = "role_dialog_def";

    RectTransform rect;
    CharacterBehaviour role;
    readonly List<DialogRoleText> dialogs = new List<DialogRoleText>();
    DialogRoleText displayed;

    /// <summary>
    /// 正在编辑对话时为真，这时气泡直接显示，不播放放大动画。
    /// </summary>
    bool dialogSelected;

    internal void SetRectTransform(RectTransform rectTransform)
    {
        rect = rectTransform;
    }

    internal void SetRole(CharacterBehaviour role)
    {
        this.role = role;
    }

    internal void oninitFinished()
    {
        HideCanvas();
    }

    internal void SetDialogSelectState(bool value)
    {
        dialogSelected = value;
    }

    /// <summary>
    /// 对话 content 的气泡，还没显示过时为 null。
    /// </summary>
    internal DialogRoleText findMatchedDialog(CharacterDialogContent content)
    {
        return dialogs.Find(d => d.sourceContent == content);
    }

    internal void DisplayDialog(CharacterDialogContent content)
    {
        var dialog = findMatchedDialog(content) ?? CreateDialog(content);
        if (!dialog)
        {
            return;
        }
        // Redisplaying the current bubble does nothing, so its text is not reset and its animation
        // does not restart.
        if (displayed == dialog)
        {
            return;
        }
        HideCanvas();
        displayed = dialog;
        dialog.gameObject.SetActive(true);
        dialog.SetText(content.text);
        dialog.SetDirty();
        if (!dialogSelected)
        {
            dialog.beginAnimate(content);
        }
    }

    /// <summary>
    /// 收起正在显示的气泡。
    /// </summary>
    internal void HideCanvas()
    {
        if (displayed)
        {
            displayed.beginInVisible();
        }
        displayed = null;
    }

    /// <summary>
    /// 对话换了样式：丢掉旧气泡，按新的 dialogID 重新生成并显示。
    /// </summary>
    internal void ChangeNewDialogStyle(CharacterDialogContent content)
    {
        var old = findMatchedDialog(content);
        if (old)
        {
            if (displayed == old)
            {
                // Clears displayed so that the DisplayDialog call below does not try to hide the
                // bubble being destroyed.
                displayed = null;
            }
            dialogs.Remove(old);
            Destroy(old.gameObject);
        }
        DisplayDialog(content);
    }

    DialogRoleText CreateDialog(CharacterDialogContent content)
    {
        // An unknown dialogID falls back to the default bubble prefab; if both are missing, no
        // bubble is created.
        var prefab = Global.Data.GetNamedPrefab(content.data.dialogID) ?? Global.Data.GetNamedPrefab(DefaultDialogID);
        if (!prefab)
        {
            TalbevikDebug.LogError("对话气泡预制体不存在: " + content.data.dialogID);
            return null;
        }
        // The bubble is parented under the assigned RectTransform, or under this object when none
        // was set.
        var go = Instantiate(prefab, rect ? rect : transform);
        go.name = role ? role.name + "_dialog" : "dialog";
        var dialog = go.GetComponent<DialogRoleText>();
        dialog.sourceContent = content;
        dialogs.Add(dialog);
        return dialog;
    }
}
