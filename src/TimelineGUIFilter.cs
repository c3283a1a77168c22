/*
 * Receives a sample predicate and a static-content flag through SetFilter.
 */
using UnityEngine;

public class TimelineGUIFilter : MonoBehaviour
{
    internal void SetFilter(System.Predicate<TimeLineGUISample> predicate, bool containsStatic)
    {
    }
}
