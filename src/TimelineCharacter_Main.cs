/*
 * Draws the character's main track. Redraw takes a clip view from the pool for each range the
 * parent supplies, records it as displayed, prepares it and binds it to the range. A click with
 * value 1 pops up a menu showing the time under the mouse.
 */
using UnityEngine.UI;
using UnityEngine;
using Vision.MovieDirector;
using Vision;

public class TimelineCharacter_Main : TimelineCharacter_
{
    float representTime;

    internal override void Redraw(CharacterBehaviour ctrl)
    {

        foreach (var clip in parent.GetRanges())
        {
            var t = GetT();
            ds.alreadyDisplay.Add(t);
            t.Prepare();
            t.SetClipRange(clip, ctrl.name);
        }
    }

    public void PointerClick(int value)
    {
        // Converts mouse x into time. For example, with x=300, header width 100, scale 50 and
        // offset 1, the result is 200/50-1 = 3.
        representTime = (UserInputUtility.MousePosition.x - Player.ConstHeaderWidth) / Player.TimeFiexScale - Player.Offset;
        if (value == 1)
        VisionPopupMenu.DrawMenu(new popupmenudata[] {
            new popupmenudata(){txt = "时刻："+representTime .ToString("F")},
            new popupmenudata(){txt = "查看详情" },
        },true);
    }

    TimelineCharacter_MainClip GetT()
    {
        return ds.GetT() as TimelineCharacter_MainClip;
    }
}
