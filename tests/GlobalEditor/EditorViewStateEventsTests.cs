/*
 * Registers three listeners on EditorViewEvents for different view states, one of which throws. It
 * then raises a view change to StageEditor and checks that the others still hear it, each getting
 * true only for its own view. Init runs before and after so that the shared static list starts and
 * ends as Init leaves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class EditorViewStateEventsTests
{
    static void Listen(EditorViewState state, Action<bool> callback)
    {
        // EditorViewEvent is looked up by name, built with Activator from the state and the
        // callback, and appended to the static Events list directly.
        var type = typeof(EditorViewEvents).Assembly.GetType("EditorViewEvent");
        var events = (IList)UiKit.Get(typeof(EditorViewEvents), "Events");
        events.Add(Activator.CreateInstance(type, state, callback));
    }

    [Fact]
    public void AViewChangeTellsEveryListenerWhetherItsViewIsOnEvenPastAFailingOne()
    {
        var heard = new List<string>();
        UiKit.Call(typeof(EditorViewEvents), "Init");
        try
        {
            Listen(EditorViewState.SceneEditor, on => throw new InvalidOperationException("broken panel"));
            Listen(EditorViewState.StageEditor, on => heard.Add("stage " + on));
            Listen(EditorViewState.CameraEditor, on => heard.Add("camera " + on));
            EditorViewEvents.updatedStageState = EditorViewState.StageEditor;
            EditorViewEvents.onEditorViewStateChange();
            // The throwing SceneEditor listener adds nothing. Stage gets True because it matches
            // updatedStageState, and camera gets False.
            Assert.Equal(new[] { "stage True", "camera False" }, heard);
        }
        finally { UiKit.Call(typeof(EditorViewEvents), "Init"); }
    }
}
