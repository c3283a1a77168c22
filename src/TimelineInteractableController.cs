/*
 * Links a rect component to a timeline row: Start falls back to the row on the same object, and
 * Workable reports whether one was found.
 */
using UnityEngine;
using Vision.MovieDirector;

public class TimelineInteractableController : RectMonoBehaviour
{
    [SerializeField]
    protected TimeLineGUISample timeline;

    protected override void Start()
    {
        if (!timeline)
        {
            timeline = gameObject.GetComponent<TimeLineGUISample>();
        }
    }

    /// <summary>
    /// Unity's bool conversion, so a destroyed row counts as missing.
    /// </summary>
    public bool Workable { get => timeline; }
}
