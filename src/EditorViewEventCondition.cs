/*
 * Holds true while the state last published in EditorViewEvents.updatedStageState equals the state
 * given at construction.
 */
using UnityEngine;

public class EditorViewEventCondition : ICondition
{
    EditorViewState state;

    public bool isRich
    {
        get
        {
            return state == EditorViewEvents.updatedStageState;
        }
    }

    public EditorViewEventCondition(EditorViewState state)
    {
        this.state = state;
    }
}
