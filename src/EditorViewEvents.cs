/*
 * A shared list of state-change callbacks and the view state last published to them. Init resets
 * both. onEditorViewStateChange calls every registered callback with whether its state matches the
 * published one, so inactive views receive false on each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EditorViewEvents {
    public static EditorViewState updatedStageState = EditorViewState.Unknow;
    internal static List<EditorViewEvent> Events = new List<EditorViewEvent>();
    internal static void Init()
    {
        updatedStageState = EditorViewState.Unknow;
        Events.Clear();
    }

    public static void onEditorViewStateChange()
    {
        //运行事件
        foreach ( var e in Events)
        {
            // Each callback runs in its own try block, so one that throws is logged and does not
            // stop the others.
            try
            {
                var state = e.condition.isRich;
                e.callBack(state);
            }
            catch(Exception exp)
            {
                TalbevikDebug.LogError("onEditorViewStateChange Err:" + exp.Message);
                TalbevikDebug.LogException(exp);
            }
        }
    } 
}

class EditorViewEvent
{
    public ICondition condition;
    public Action<bool> callBack;
    public EditorViewEvent(EditorViewState state,Action<bool> callback)
    {
        condition = new EditorViewEventCondition(state);
        this.callBack = callback;
    }
}
