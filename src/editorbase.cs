/*
 * Base editor whose hooks all default to doing nothing. The isActived setter routes to SetActive
 * or SetDeactive, which set the flag and then call the protected onSetActived or onSetDeactived
 * hook. Delete, Copy and Paste log a warning and return false until overridden. Run is the
 * per-call hook that subclasses fill in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class editorbase : IEditor, IHotkeyReceiver, IDisposable, IHotkeyHandler
{
    private bool m_isActived;

    public bool isActived
    {
        get { return m_isActived; }
        set
        {
            if (value)
            {
                SetActive();
                return;
            }
            SetDeactive();
        }
    }

    /// <summary>
    /// The initializer is replaced in the constructor, and subclass constructors run afterwards, so
    /// a name they set wins.
    /// </summary>
    public virtual string EditorName { get; set; } = "EditorBase_UnNamed";

    public virtual List<Hotkey> InterestHotkey { get; set; } = new List<Hotkey>();

    public virtual List<KeyCode> InterestKeyCode { get; set; } = new List<KeyCode>();

    protected editorbase()
    {
        Type type = GetType();
        // The default name is "(auto) " followed by the concrete type's full name.
        EditorName = "(auto) " + type.FullName;
    }

    public virtual int EditorIndex { get; set; }

    public virtual void Dispose()
    {
    }

    public virtual void SetActive()
    {
        m_isActived = true;
        onSetActived();
    }

    public virtual void SetDeactive()
    {
        m_isActived = false;
        onSetDeactived();
    }

    /// <summary>
    /// False means the operation was not handled.
    /// </summary>
    public virtual bool Delete()
    {
        TalbevikDebug.LogWarning(EditorName + " 未实现 Delete");
        return false;
    }

    public virtual bool Copy()
    {
        TalbevikDebug.LogWarning(EditorName + " 未实现 Copy");
        return false;
    }

    public virtual bool Paste()
    {
        TalbevikDebug.LogWarning(EditorName + " 未实现 Paste");
        return false;
    }

    protected virtual void onSetActived()
    {
    }

    protected virtual void onSetDeactived()
    {
    }

    public virtual void ReceiveDown(KeyCode key)
    {
    }

    public virtual void ReceiveDown(Hotkey key)
    {
    }

    public virtual void ReceiveHold(KeyCode key)
    {
    }

    public virtual void ReceiveHold(Hotkey key)
    {
    }

    public virtual void ReceiveUp(KeyCode key)
    {
    }

    public virtual void ReceiveUp(Hotkey key)
    {
    }

    public virtual void Run()
    {
    }
}
