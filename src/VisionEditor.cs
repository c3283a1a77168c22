/*
 * Coordinates editor modes each frame. A set of normal editors runs in EditorIndex order while
 * active, and a selected set receives key events and runs on every call. SetEditor swaps the
 * selection, deactivating the old editors before activating the new ones. AddEditor and
 * RemoveEditor change the selection without any activation calls. EditorIndex also ranks editors
 * for PrimaryEditor, and TopEditor lifts one above the rest. The constructor publishes this
 * instance as the static Editor, which Dispose clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VisionEditor : IDisposable
{
    /// <summary>
    /// Stays null until SetEditor or AddEditor assigns it, and Run returns early until then.
    /// </summary>
    private IEditor[] m_editors;
    public static VisionEditor Editor { get; private set; }
    public VisionEditor()
    {
        Editor = this;
        normalEditors.Add(new Editor3D_LevelArt());
        normalEditors.Add(new Editor3D_CanvaslayerDeploy());
        normalEditors.Add(new CanvasLayerEditor());
        normalEditors.Add(new Editor3D_RolePath());
        normalEditors.Add(new Editor3D_3DSceneEditor());
    }
    List<Hotkey> hotkeys = new List<Hotkey>();
    List<KeyCode> keys = new List<KeyCode>();
    List<IEditor> normalEditors = new List<IEditor>();
    public void Dispose()
    {
        Editor = null;
        foreach (var item in m_editors)
        {
            item.Dispose();
        }
        foreach (var item in normalEditors)
        {
            if (item.isActived)
                item.SetDeactive();
            item.Dispose();
        }
    }

    public void Run()
    {
        if (m_editors == null)
            return;
        RunNormalEditors();
        // Down, hold and up are tested separately, so one frame can deliver several of them for
        // the same key to every selected editor.
        foreach (var code in keys)
        {
            if (UserInputUtility.GetDown(code))
                editorenumerator(e => { e.ReceiveDown(code); });
            if (UserInputUtility.Get(code))
                editorenumerator(e => { e.ReceiveHold(code); });
            if (UserInputUtility.GetUp(code))
                editorenumerator(e => { e.ReceiveUp(code); });
        }

        {
            // Selected editors run after key events, in array order and regardless of isActived.
            var count = m_editors.Length;
            for (var i = 0; i < count; i++)
            {
                m_editors[i].Run();
            }
        }
    }

    private void RunNormalEditors()
    {
        // Sorted ascending every frame, so a lower EditorIndex runs first.
        normalEditors.Sort(sortEditorByItIndex);
        var count = normalEditors.Count;
        for (var i = 0; i < count; i++)
        {
            var editor = normalEditors[i];
            if (editor.isActived)
                editor.Run();
        }
    }

    public void SetEditor(IEditor editor)
    {
        TopEditor(editor);
        // Raises the editor's index first, then replaces the selection with just this editor.
        SetEditor(new IEditor[] { editor });
    }

    public void SetEditor(params IEditor[] editors)
    {
        if (shouldChangeEditors(editors) == false)
            return;
        onBeforeSelected();
        m_editors = editors;
        onAfterSelected();
    }

    private bool shouldChangeEditors(IEditor[] newes)
    {
        // A length difference or an empty request counts as a change, so SetEditor with no editors
        // still runs the deactivate pass. Otherwise some position must hold a different editor.
        if (newes.Length != m_editors.Length)
            return true;
        if (newes.Length == 0)
            return true;
        var n = newes.Length;
        for (var i = 0; i < n; i++)
        {
            if (newes[i] != m_editors[i])
                return true;
        }
        return false;
    }

    public IEditor[] editors { get { return m_editors; } }
    public IEditor PrimaryEditor
    {
        get
        {
            // Gathers normal and selected editors with EditorIndex of at least 1 and returns the
            // highest. With none, falls back to the first active normal editor, then the first
            // selected one, else null. E.g. after TopEditor(x), x has 10 and the rest 0, so x is
            // returned.
            var re = new List<IEditor>(normalEditors);
            re.AddRange(editors);
            re.RemoveAll((e) => e.EditorIndex < 1);
            if (re.Count == 0)
            {
                for (int i = 0, count = normalEditors.Count; i < count; i++)
                {
                    if (normalEditors[i].isActived)
                        return normalEditors[i];
                }
                if (editors == null || editors.Length == 0)
                    return null;
                return editors[0];
            }
            if (re.Count > 1)
            {
                re.Sort(SortCollectionsByIndex);
            }
            return re[0];
        }
    }
    int SortCollectionsByIndex(IEditor x, IEditor y)
    {
        // The reversed comparison sorts descending, so re[0] holds the largest EditorIndex.
        return y.EditorIndex.CompareTo(x.EditorIndex);
    }

    /// <summary>
    /// 添加编辑器，如果该编辑器已经存在则不会添加
    /// </summary>
    /// <param name="_editors"></param>
    public void AddEditor(params IEditor[] _editors)
    {
        var es = new List<IEditor>();
        if (m_editors != null)
        {
            es.AddRange(m_editors);
        }
        for (int i = 0, count = _editors.Length; i < count; i++)
        {
            // Skips editors already present, so repeated adds leave one copy.
            if (es.Contains(_editors[i]) == false)
                es.Add(_editors[i]);
        }
        m_editors = es.ToArray();
    }
    /// <summary>
    /// 移除编辑器，如果该编辑器不存在则不会操作
    /// </summary>
    /// <param name="_editors"></param>
    public void RemoveEditor(params IEditor[] _editors)
    {
        var es = new List<IEditor>();
        if (m_editors != null)
        {
            es.AddRange(m_editors);
        }
        for (int i = 0, count = _editors.Length; i < count; i++)
        {
            if (es.Contains(_editors[i]))
                es.Remove(_editors[i]);
        }
        m_editors = es.ToArray();
    }

    public T Get<T>() where T : class, IEditor
    {
        return normalEditors.Find((e) => e is T) as T;
    }
    public void AddNormalEditor(IEditor e)
    {
        if (normalEditors.Contains(e) == false)
            normalEditors.Add(e);
    }

    private int sortEditorByItIndex(IEditor x, IEditor y)
    {
        return x.EditorIndex.CompareTo(y.EditorIndex);
    }

    private void onBeforeSelected()
    {
        if (editors == null) return;
        var n = editors.Length;
        var odes = new List<IEditor>(editors);
        // Emptied before the SetDeactive calls, so those calls see an empty selection. odes keeps
        // the old editors.
        m_editors = new IEditor[] { };
        for (int i = 0; i < n; i++)
        {
            odes[i]?.SetDeactive();
        }
    }
    private void onAfterSelected()
    {
        if (editors == null) return;
        var n = editors.Length;
        for (int i = 0; i < n; i++)
        {
            editors[i]?.SetActive();
        }
    }

    private void editorenumerator(Action<IEditor> call)
    {
        var count = m_editors.Length;
        for (var i = 0; i < count; i++)
        {
            var editor = m_editors[i];
            call(editor);
        }
    }
    /// <summary>
    /// Sets every normal and selected editor to 0 and the chosen one to 10. That makes it the top
    /// for PrimaryEditor and last in RunNormalEditors order.
    /// </summary>
    internal void TopEditor(IEditor editor)
    {
        foreach (var item in normalEditors)
        {
            item.EditorIndex = 0;
        }
        foreach (var item in editors)
        {
            item.EditorIndex = 0;
        }
        editor.EditorIndex = 10;
    }
}
