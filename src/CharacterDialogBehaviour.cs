/*
 * Character dialog component that creates a NormalDialogAnimator from the controller once
 * initialized and forwards each seek time to it.
 */
using UnityEngine;
using Vision.MovieDirector;
/// <summary>
/// Dialog, generate by character motion behaviour component.
/// </summary>
public class CharacterDialogBehaviour : CharacterBehaviourComponent<CharacterDialogContent>
{
    NormalDialogAnimator dialogAnimator;
    public NormalDialogAnimator DialogAnimator
    {
        get
        {
            return dialogAnimator;
        }
    }
    protected override void onInitialized()
    {
        dialogAnimator = new NormalDialogAnimator(ctrl);
    }

    public override void Seek(float time)
    {
        // The null-conditional call skips seeking until onInitialized has run.
        dialogAnimator?.Seek(time);
    }
}
