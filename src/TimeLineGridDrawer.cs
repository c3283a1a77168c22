/*
 * Rebuilds the vertical timeline grid lines on every fixed update and hands them to
 * TimeLineStepLinesDrawer. Lines sit spacing apart across the screen width minus 250. Each index
 * gets a level from how often it divides by 5. Lower levels are dropped when there are many lines,
 * and line alpha rises with level.
 */
using UnityEngine;

public class TimeLineGridDrawer : MonoBehaviour
{
    [SerializeField]
    TimeLineStepLinesDrawer drawer;
    public Color Color;
    [Range(0.001f,50)]
    public float spacing=15;
    [Range(0.1f,1)]
    public float Alpha=0.8f;
    public uint minimal=3;
    /// <summary>
    /// 与等级无关的强制渲染等级
    /// </summary>
    public uint allowLevel= 4;

    private void Start()
    {
        DrawLines();
    }

    private void FixedUpdate()
    {
        DrawLines();
    }

    private void DrawLines()
    {
        int width = (int)((Screen.width - 250) / spacing);
        var list = new System.Collections.Generic.List<GLLine>();
        int ignore = GetIgnoreLevel(width);
        list.Clear();
        for (int i = 0; i < width; i++)
        {
            int level = GetPowLevel(i);
            // A line is skipped only when the ignore level exceeds its level plus allowLevel. With
            // allowLevel 4 and ignore 2, every line is kept.
            if (level + allowLevel < ignore)
                continue;
            var color = new Color(Color.r, Color.g, Color.b);
            // Alpha is spacing·5^level/minimal, clamped to 1, then scaled by Alpha. Spacing 0.5
            // and minimal 3 give 0.133 at level 0 and 0.667 at level 1.
            color.a = Mathf.Clamp01( spacing * Mathf.Pow(5, level) / minimal )* Alpha;
            list.Add(new GLLine(new Vector3(i*spacing, 0), new Vector3(i*spacing, -240), color));
        }
        drawer.DrawLines(list.ToArray());
    }
    
    /// <summary>
    /// Counts how many times max can be divided by 5 while the quotient stays above 1. For 200: 40,
    /// then 8, then 1 stops the count, giving 2.
    /// </summary>
    private int GetIgnoreLevel(int max)
    {
        if(max/5>1)
            return GetIgnoreLevel(max / 5)+1;
        return 0;
    }

    /// <summary>
    /// Index 0 gets level 1. For 25: 25 → 5 → 1, giving 2. Indices not divisible by 5 get 0.
    /// </summary>
    private int GetPowLevel(int input)
    {
        if (input == 0)
            return 1;
        if (input %5 == 0)
            return GetPowLevel(input/5)+1;
        return 0;
    }
}
