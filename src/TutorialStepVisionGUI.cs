/*
 * A full-event tutorial step that also carries a screen position.
 */
using UnityEngine;

public class TutorialStepVisionGUI : TutorialStepFullEvent
{
    public Vector2 screenPosition;
}
