/*
 * Keeps up to 20 recent colors for the ColorPicker on the same object. Each time this component is
 * disabled, the picker's current color is appended and the oldest entries beyond the limit are
 * dropped. The swatch blocks are then rebuilt from the list.
 */
using TalbevikCor;
using Evravel;
using System.Collections.Generic;
using UnityEngine;

public class ColorPickerHistory : MonoBehaviour
{
    [SerializeField]
    private ColorPickerColorPresetHistoryBlock prefab;
    private ColorPicker picker;

    DataStruct ds = new DataStruct();

    private void Start()
    {
        this.picker = GetComponent<ColorPicker>();
        ds.prefab = this.prefab;
        // The prefab is only a hidden template; the displayed blocks come from ds.GetT.
        prefab.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        Color c = picker.GetColor(false);
        AddColor(c);
    }

    private void AddColor(Color lastColor)
    {
        // Compares only with the last color added, so a repeat of an older color is still stored.
        if (lastAdd == lastColor) return;
        lastAdd = lastColor;
        colors.Add(lastColor);
        if (colors.Count > MAX_COUNT)
        {
            colors.RemoveRange(0, colors.Count - MAX_COUNT);
        }
        redraw();
    }

    private void redraw()
    {
        ds.ClearAlreadyDisplay();
        int saveCount = colors.Count;
        if (saveCount > MAX_COUNT)
        {
            saveCount = MAX_COUNT;
        }
        // Each Prepare moves its block to first sibling, so walking from newest to oldest leaves
        // the oldest color first in sibling order.
        for (int i = saveCount - 1; i >= 0; i--)
        {
            var block = ds.GetT();
            ds.alreadyDisplay.Add(block);
            block.Prepare();
            block.SetColor(colors[i]);
        }
    }

    private class DataStruct : UIPanelDataStruct<ColorPickerColorPresetHistoryBlock>
    {
    }

    List<Color> colors = new List<Color>();
    private const int MAX_COUNT = 20;
    private Color lastAdd;
}
