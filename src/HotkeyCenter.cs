/*
 * Polls keys on each Run call and forwards delete, paste or copy to the primary editor's
 * IHotkeyHandler, with key bindings read from a HotkeyConfig asset. Delete needs no modifier but
 * is blocked while an input field has focus, while paste and copy need Ctrl held. SendCmd routes
 * an explicit command the same way, and hotKeyMsg formats the current state as text.
 * HotkeyDataCenter is a handler whose three operations report not implemented and return false.
 */
using UnityEngine;
using System;
using LitJson;

using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
/// <summary>
/// 全局熱鍵配置文件
/// </summary>
[CreateAssetMenu]
public class HotkeyConfig : ScriptableObject     
{
    public KeyCode CMD_CTRL = KeyCode.LeftControl;
    public KeyCode CMD_ALT = KeyCode.LeftAlt;
    public KeyCode CMD_SHIFT = KeyCode.LeftShift;
    public KeyCode COPY = KeyCode.C;
    public KeyCode PASTE = KeyCode.V;
    public KeyCode BACKSPACE = KeyCode.Backspace;
    public KeyCode DELETE = KeyCode.Delete;
    public KeyCode DUPLICATE = KeyCode.D;

}

public class HotkeyDataCenter : IHotkeyHandler
{
    

    public  object ActiveObject;
       
    public System.Action<HotkeyCMD> Finished;
 

    public bool Copy()
    {
        TalbevikDebug.NotImplementedException();

        return false;
    }

    public bool Delete()
    {
        TalbevikDebug.NotImplementedException();

        return false;
    }

    public bool Paste()
    {
        TalbevikDebug.NotImplementedException();

        return false;
    }

}

public class HotkeyUtil
{
    internal void SendCmd(HK_CMD cmd)
    {
        switch (cmd)
        { 
            case HK_CMD.cmd_delete:
                 mainEditor?.Delete( );
                break;
            case HK_CMD.cmd_copy:
                 mainEditor?.Copy( );
                break;
            case HK_CMD.cmd_paste:
                 mainEditor?.Paste( );
                break;
            default: break;
        }
    }

    /// <summary>
    /// Ctrl uses held state (GetKey) while the letter keys use GetKeyDown, so a combo fires once
    /// per press of C or V for as long as Ctrl stays down.
    /// </summary>
    public bool Ctrl => Input.GetKey(Config.CMD_CTRL);

    bool CanPaste()
    {
        return Ctrl && Input.GetKeyDown(Config.PASTE); 
    }

    bool CanCopy()
    {
       return Ctrl && Input.GetKeyDown(Config.COPY); 
    }

 

    /// <summary>
    /// Must be assigned before Run, Ctrl or hotKeyMsg are used, since each reads key codes from it
    /// directly.
    /// </summary>
    public HotkeyConfig Config;

    /// <summary>
    /// Resolved on every access, so a change of primary editor takes effect without rebuilding this
    /// object; null when there is no editor.
    /// </summary>
    IHotkeyHandler mainEditor => VisionEditor.Editor?.PrimaryEditor;

    public HotkeyUtil()
    {
        TalbevikDebug.LogEditor("HK initialized", TalbevikDebugLogType.Normal_1);
    }

    /// <summary>
    /// Checks run in the order delete, paste, copy, and at most one command fires per call.
    /// </summary>
    public void Run()
    {
        if (mainEditor == null)
            return;

        if (CanDelete( ))
        {
            mainEditor?.Delete( );
            return;
        }

        if (CanPaste())
        {
            mainEditor?.Paste();
            return;
        }
         
        if (CanCopy())
        {
            mainEditor?.Copy();
            return;
        }
    }

    bool CanDelete()
    {
        // A focused input field blocks this, so Backspace or Delete typed into a field is not
        // forwarded as an editor command.
        if (Vision.MovieDirector.Editor.CheckAllTypesInputAnyFocused())
            return false;

        return Input.GetKeyDown(Config.BACKSPACE) || Input.GetKeyDown(Config.DELETE);
    }

    internal string hotKeyMsg()
    {
        return $"\n\nController:{mainEditor}"
          + $"\n\n<color=orange>Ctrl:{Ctrl}"
        + $"\nCurrentActive:{mainEditor != null}"
        + $"\nCanDel:{CanDelete()}"
        + $"\nCanCopy:{CanCopy()}"
        + $"\nFocused:{Vision.MovieDirector.Editor.CheckAllTypesInputAnyFocused()}" 
        + $"\nName:{mainEditor?.GetType()?.FullName}</color>";
    } 
}
