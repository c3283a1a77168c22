/*
 * Sets the panel's width from the summed widths of its listed contents that are active in the
 * hierarchy, keeping the current height. It recalculates on enable and whenever SetDirty is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FloatingPanelSizeDriver : RectMonoBehaviour
{
    [SerializeField]
    private List<FloatingPanelContent> contents = new List<FloatingPanelContent>();
    public float width_padding = 18;
    protected override void OnEnable()
    {
        SetDirty();
    }

    public void SetDirty()
    {
        var ar = contents.Where(item => item.gameObject.activeInHierarchy).ToArray();
        float w = 0;
        for (int i = 0, length = ar.Length; i < length; i++)
        {
            w += ar[i].width;
        }
        // Example: active widths 50 and 40 sum to 90, which is raised to the 120 minimum and gives
        // 138 after padding 18.
        if (w < 120) w = 120;
        var sizeDelta = Rect.rect.size;
        sizeDelta.x = w + width_padding;
        Rect.sizeDelta = sizeDelta;

    }


}
