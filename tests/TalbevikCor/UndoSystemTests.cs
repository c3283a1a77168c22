/*
 * Drives UndoSystem through records whose redo, undo and purge callbacks log their names. Groups
 * made between BeginRecord and EndRecord are undone back to front and redone front to back. Making
 * a new record purges what could be redone. Records made inside an undo callback stay out of
 * history. Destroys hides objects, and Purge destroys them.
 */
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using Xunit;

public class UndoSystemTests
{
    /// <summary>
    /// The logs below hold no redo line after Add, so CreateRecord does not run the redo callback
    /// itself.
    /// </summary>
    private static TalbevikCor.Unity.Record Add(ITimeLineSystem undo, List<string> log, string name)
    {
        return undo.CreateRecord(r => { log.Add("redo " + name); return true; }, r => { log.Add("undo " + name); return true; },
            r => log.Add("purge " + name));
    }

    [Fact]
    public void AGroupIsUndoneInReverseOrderAndRedoneInOrder()
    {
        var undo = new UndoSystem();
        var log = new List<string>();
        undo.BeginRecord();
        Add(undo, log, "a");
        Add(undo, log, "b");
        undo.EndRecord();

        Assert.True(undo.CanUndo);
        undo.Undo();
        Assert.Equal(new[] { "undo b", "undo a" }, log);
        // The whole group was one step, so after a single Undo nothing is left to undo.
        Assert.False(undo.CanUndo);
        Assert.True(undo.CanRedo);

        log.Clear();
        undo.Redo();
        Assert.Equal(new[] { "redo a", "redo b" }, log);
        Assert.False(undo.CanRedo);
    }

    [Fact]
    public void ANewRecordAfterAnUndoPurgesWhatCouldBeRedone()
    {
        var undo = new UndoSystem();
        var log = new List<string>();
        Add(undo, log, "first");
        undo.Undo();
        log.Clear();

        // The new record drops "first" from the redo side and calls its purge callback.
        Add(undo, log, "second");

        Assert.Equal(new[] { "purge first" }, log);
        Assert.False(undo.CanRedo);
    }

    [Fact]
    public void RecordsMadeWhileUndoingDoNotEnterTheHistory()
    {
        var undo = new UndoSystem();
        var log = new List<string>();
        // The undo callback adds a record; if that record entered history, CanUndo would be true
        // after Undo.
        undo.CreateRecord(r => true, r => { Add(undo, log, "inner"); return true; });
        undo.Undo();
        Assert.False(undo.CanUndo);
        Assert.True(undo.CanRedo);
    }

    [Fact]
    public void DestroysHidesTheObjectsUndoShowsThemAndPurgeDestroysTheHiddenOnes()
    {
        var undo = new UndoSystem();
        var go = new GameObject("deleted");
        undo.Destroys(go.transform);
        Assert.False(go.activeSelf);

        undo.Undo();
        Assert.True(go.activeSelf);
        undo.Redo();
        Assert.False(go.activeSelf);

        undo.Purge();
        // The frame lets a deferred destroy finish, and go == null uses Unity's equality check for
        // destroyed objects.
        EngineLoop.RunFrame(0.01f);
        Assert.True(go == null);
        // Purge also empties the history.
        Assert.False(undo.CanUndo);
    }
}
