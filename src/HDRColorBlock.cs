/*
 * Shows a clickable color swatch that stores an HDR color as its base color plus an intensity
 * packed into the alpha channel. Clicking it opens ColorPickerHDR for this block. Each change sets
 * a flag, and the next Update raises onColorChanged once with the combined color at alpha 1.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//To be a Color Content
public class HDRColorBlock : MaskableGraphic,IPointerClickHandler
{
    public float Intensity {
        get {
            // Alpha 0.5 means intensity 0, and each 0.1 of alpha is one unit: alpha 0.8 gives 3,
            // and the setter turns 3 back into 0.8.
            return (color.a - 0.5f) * 10;
        }
        set {
            Color tmp = color;
            tmp.a = value / 10 + 0.5f;
            color = tmp;
            SetVerticesDirty();
            SetDirty();
        }
    }
    public Color HDR { get {
            Color color = MonoHelper.HDR(HDRBase, Intensity);
            color.a = 1;
            return color;
        } }
    public Color HDRBase {
        get
        {
            Color color = this.color;
            color.a = 1;
            return color;
        }
        set {
            // The current alpha is kept, so changing the base color leaves the intensity
            // unchanged.
            value.a = this.color.a;
            color = value;
            SetDirty();
        }
    }

    public UnityColorEvent onColorChanged = new UnityColorEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        ColorPickerHDR.EnablePicker(this);
    }

    bool colorRenew;
    private void Update()
    {
        if (colorRenew)
        {
            OnColorRenew();
        }
    }

    private void OnColorRenew()
    {
        colorRenew = false;
        onColorChanged.Invoke(HDR);
    }

    private void SetDirty()
    {
        colorRenew = true;
    }
}
