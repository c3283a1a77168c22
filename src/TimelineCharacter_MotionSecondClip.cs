/*
 * Draws a speak-order clip; SetReferenceGrey turns it into a non-interactable view of a dialog
 * content range.
 */
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using UnityEngine.EventSystems;

using Vision.MovieDirector;
using UnityEngine.UI;

public class TimelineCharacter_MotionSecondClip : TimelineCharacter_Clip<CharacterSpeakOrder>
{
    internal void SetReferenceGrey(CharacterDialogContent item)
    {
        Interactable = false;
        SetClip(item);
    }
}
