/*
 * Holds UI references for a timeline channel. Its only method scans the timeline's fields in order
 * and returns the first whose RoleIn accepts a given time, or null. The class carries an
 * error-level Obsolete attribute, so code that refers to it does not compile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("another resolve instead",true)]
public class TimelineChannelSample : MonoBehaviour
{
    public Image Logo;

    public Image FielBackgroundImage;


    public InputField NameField;

    protected RectTransform rect;
    protected ITimeline timeline;

    protected ITimelineField GetFieldAt(float t)
    {
        for (int i = 0; i < timeline.Fields.Length; i++)
        {
            ITimelineField field = timeline.Fields[i];
            if (field.RoleIn(t))
            {
                return field;
            }
        }

        return null;
    }
}
