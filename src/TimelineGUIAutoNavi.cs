/*
 * Moves the offset of the AutoHeightLayout on the same object so that a target row comes into
 * view. The new offset is worked out from the row's position, the row's height and this rect's
 * height. Targets that the layout does not contain are ignored.
 */
using UnityEngine;
using UnityEngine.UI;



public class TimelineGUIAutoNavi : RectMonoBehaviour
{
    AutoHeightLayout layout;
    protected override void Start()
    {
        layout = GetComponent<AutoHeightLayout>();
    }

    public void FocusTo(AutoHeightLayoutClips target)
    {
        if (!layout.Contains(target))
        {
            return;
        }


        float posTarget = target.Position;
        float clipHeight = target.ItemHeight;
        float contentHeight = Rect.rect.height;

        float up = -clipHeight;
        float back = -contentHeight;

        // The swap keeps back at or below up when a row is taller than the view.
        if (back > up)
        {
            up = back;
            back = -clipHeight;

        }

        float forward = posTarget - layout.Offset;

        float posTo = 0;
        if (posTarget < back)
        {
            posTo = back - forward;
        }
        else
        {
            posTo = up - forward;
        }


        layout.SetOffsetBySlider(posTo);
    }
}
