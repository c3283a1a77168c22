/*
 * One motion's trigger name, duration and keywords.
 */
using UnityEngine;

public class VisionCharacterMotion {
    public string triggerName;
    public float duration;
    public string [] keywords;
}
