/*
 * Links deletion of editor objects to the runtime editor's undo stack. HistoryUtil asks
 * CopyPasteRemoveHandleFactory for a delete handler keyed by the object's full type name. It
 * records a redo/undo pair of closures that call back into the object, then lets the handler
 * delete it. VideoOutputConfig holds video capture settings, and Setting saves PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using Vision.MovieDirector;
using Battlehub.RTCommon;

public class Setting
{
    private void start()
    {
        PlayerPrefs.Save();
    }
}
#region History

public class HistoryUtil
{
    /// <summary>
    /// Created in the constructor and the only source of delete handlers; lookups use the concrete
    /// runtime type name, never a base or interface name.
    /// </summary>
    CopyPasteRemoveHandleFactory factory;
    Action OnPasteDo;
    public HistoryUtil()
    {
        factory = new CopyPasteRemoveHandleFactory();
    }

    /// <summary>
    /// The undo record is created before the actual delete. If no handler is registered for the
    /// concrete type name, GetHandle returns null and Delete throws before any record is made.
    /// </summary>
    public void Delete<T>(T obj) where T : ICRPObject
    {
        var type = obj.GetType().FullName;
        var handle = factory.GetHandle(type);
        if (handle == null)
        {
            throw new NullReferenceException(type);
        }

        VAEditor.RuntimeEditor_BT.Undo.BeginRecord();
        // The redo callback comes first and the undo second. Both closures capture obj, so the
        // record keeps a reference to the deleted object for later undo or redo.
        VAEditor.RuntimeEditor_BT.Undo.CreateRecord(redoDelete(obj), undoDelete(obj), null, null);
        VAEditor.RuntimeEditor_BT.Undo.EndRecord();

        handle.Delete(obj);
    }

    public void Copy<T>(T obj) where T : ICRPObject
    {

    }

    public void Paste()
    {
        // Does nothing while no paste action is assigned.
        OnPasteDo?.Invoke();
    }

    /// <summary>
    /// Wraps the object's own UndoDelete in an UndoRedoCallback that ignores the record argument
    /// and returns UndoDelete's result; redoDelete below does the same with RedoDelete.
    /// </summary>
    UndoRedoCallback undoDelete<T>(T obj) where T : ICRPObject
    {
        return (record) =>
        {
            return obj.UndoDelete();
        };
    }
    UndoRedoCallback redoDelete<T>(T obj) where T : ICRPObject
    {
        return (record) =>
        {
            return obj.RedoDelete();
        };
    }
}

public class CopyPasteRemoveHandleFactory
{
    /// <summary>
    /// Keys must match Type.FullName exactly, as passed by HistoryUtil.Delete, so a handler stored
    /// under a base class name never matches a derived instance.
    /// </summary>
    public Dictionary<string, CopyPasteRemoveHandle> handlers = new Dictionary<string, CopyPasteRemoveHandle>();
    public CopyPasteRemoveHandle GetHandle(string type)
    {
        // handlers starts empty here unless set from outside.
        if (handlers.ContainsKey(type))
        {
            return handlers[type];
        }

        return null;
    }
}
public abstract class CopyPasteRemoveHandle : IDeleteHandler
{
    public abstract T Clone<T>(T obj);

    public abstract void Delete(object obj);
}

#endregion

public class VideoOutputConfig
{
    public RenderHeads.Media.AVProMovieCapture.CaptureBase.Resolution resolution;
    public VideoFormat videoType;
    public audioType audioType;
    public RenderHeads.Media.AVProMovieCapture.CaptureBase.FrameRate frameRate;
    /// <summary>
    /// Capture size defaults to 1280 by 720 unless overwritten.
    /// </summary>
    public int Width = 1280;
    public int Height = 720;
    public string outputDir;
    /// <summary>
    /// A no-argument predicate, the same shape as the stop predicate that
    /// Player.Play(Func&lt;bool&gt;) accepts.
    /// </summary>
    public Func<bool> endPointChecker;
}
