/*
 * A UI graphic that builds its own tick mesh. SetCount and SetOffset store a value and mark the
 * vertices dirty, and OnPopulateMesh then builds one quad for each position returned by
 * GetTickPositions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 时间轴标尺的刻度: 在自身宽度内画 Count 个等距的竖线, 整体向右偏移 Offset 像素.
/// Count 可以带小数, 最后不足一格的部分不画.
/// </summary>
public class RulerImage : MaskableGraphic
{
    /// <summary>
    /// Each quad extends this far to the right of its tick position, in local units.
    /// </summary>
    [SerializeField]
    private float tickWidth = 1f;

    public float Count { get; private set; } = 1f;

    public float Offset { get; private set; }

    public void SetCount(float count)
    {
        // A negative count is clamped to 0, which draws nothing.
        Count = Mathf.Max(0f, count);
        SetVerticesDirty();
    }

    public void SetOffset(float offset)
    {
        Offset = offset;
        SetVerticesDirty();
    }

    /// <summary>
    /// 各刻度相对矩形左边的 x; 例: 宽 100, Count 4, Offset 0 得 0, 25, 50, 75.
    /// </summary>
    public List<float> GetTickPositions()
    {
        var list = new List<float>();
        float width = rectTransform.rect.width;
        if (Count <= 0f || width <= 0f) return list;
        float step = width / Count;
        // The cast truncates, so Count 4.5 gives only i = 0..3, with a step of width / 4.5.
        for (int i = 0; i < (int)Count; i++)
        {
            float x = Offset + i * step;
            // Ticks that Offset pushes outside 0..width are dropped; for example, width 100, Count
            // 4 and Offset 30 give 30, 55 and 80, while 105 is dropped.
            if (x >= 0f && x <= width) list.Add(x);
        }
        return list;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        var r = rectTransform.rect;
        Color32 c = color;
        int index = 0;
        foreach (var x in GetTickPositions())
        {
            // Positions are measured from the left edge, and adding xMin converts them to local
            // rect space whatever the pivot is.
            float x0 = r.xMin + x;
            vh.AddVert(new Vector3(x0, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(x0, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(x0 + tickWidth, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(x0 + tickWidth, r.yMin), c, new Vector2(1f, 0f));
            // Two triangles per tick, so the index advances by 4 for each tick.
            vh.AddTriangle(index, index + 1, index + 2);
            vh.AddTriangle(index + 2, index + 3, index);
            index += 4;
        }
    }
}
