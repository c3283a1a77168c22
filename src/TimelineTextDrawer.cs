/*
 * Lays out TimelineText labels for the grid lines that fall on screen. Labels shown last time are
 * reused first, then new ones come from the pool, and any left over are hidden and pushed back to
 * the free stack.
 */
using System;
using UnityEngine;


/// <summary>
/// Timeline坐标文本绘制器
/// </summary>
public class TimelineTextDrawer : MonoBehaviour
{
    [SerializeField]
    DataStruct ds;
    void Start()
    {
        // Hides the template so that only pooled copies are shown.
        ds.prefab.gameObject.SetActive(false);
    }


    public void Refresh(float lineCount, float offset,float space, float drawtime)
    {
        // Takes the current labels so they can be popped and reused before the pool is touched.
        var unshow = new System.Collections.Generic.Stack<TimelineText>(ds.alreadyDisplay);
        ds.alreadyDisplay.Clear();
        float count = lineCount;
        // Limits the index to lines within screen width plus 200 past the offset. Screen 1920,
        // offset 0 and space 100 give 21.2, so indices 0–21 are drawn.
        lineCount = Mathf.Min((Screen.width + 200-offset )/space, lineCount);
        int start = 0;
        // Skips lines more than 100 px left of the origin. Offset -350 with space 100 gives 2.5,
        // so drawing starts at index 2; a positive offset starts at 0.
        float canStartAt = (-100 - offset)/space;
        start = (int)Mathf.Max(canStartAt, start);
        for (int j = start; j < lineCount; j++)
        {
            //从初始点开始
            float at=j*space+offset;
            // Time uses the uncapped line count, so capping never rescales the labels.
            float time=j*drawtime/count;
            // Positions beyond the width of the last listed screen resolution plus 200 are
            // skipped.
            if(at> Screen.resolutions[Screen.resolutions.Length-1].width+200)
            {
                continue;
            }
            TimelineText t = null;
            if (unshow.Count > 0)
            {
                t = unshow.Pop();
            }
            else
            {
                t = ds.GetT();
            }
            t.Prepare();
            ds.alreadyDisplay.Add(t);
            t.Set(time, at);
        }
        // Labels not reused this time are hidden and returned to the free stack.
        while (unshow.Count > 0)
        {
            var t = unshow.Pop();
            t.Recycle();
            ds.freeToUse.Push(t);
        }
    }

    [Serializable]
    class DataStruct : UIPanelDataStruct<TimelineText>
    {
        protected override Func<TimelineText, bool> checkInVisibleMethod => CheckItemVisible;

        private bool CheckItemVisible(TimelineText arg)
        {
            // A label counts as hidden when it lies fully left of 0 or beyond the screen width
            // minus 252 plus its own width.
            if (arg.Rect.anchoredPosition.x < -arg.Rect.sizeDelta.x)
                return false;
            if (arg.Rect.anchoredPosition.x > Screen.width - 252 + arg.Rect.sizeDelta.x)
                return false;
            return true;
        }


    }
}
