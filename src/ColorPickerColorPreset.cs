/*
 * Preset swatch buttons for a color picker: a click sends the swatch graphic's current color to
 * the parent ColorPicker. The history subclass is a recyclable block whose color is set from
 * outside.
 */
using Evravel;
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerColorPreset : Button
{
    protected override void Start()
    {
        base.Start();
        // Looked up once in Start, so the swatch must already sit under a ColorPicker by then.
        ColorPicker picker = GetComponentInParent<ColorPicker>();
        onClick.AddListener(() =>
        {
            Color c = targetGraphic.color;
            picker.SetColor(c);
        });
    }
}

public class ColorPickerColorPresetHistoryBlock : ColorPickerColorPreset, IRecyclable
{

    public void Prepare()
    {
        gameObject.SetActive(true);
        // Moving to first sibling means the last block prepared appears first.
        transform.SetAsFirstSibling();
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    public void SetColor(Color color)
    {
        targetGraphic.color = color;
    }
}
