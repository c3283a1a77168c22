/*
 * Adds a slider to the inputable float box and keeps the two in step. Moving the slider sets the
 * box's value, and every value change moves the slider. A flag stops each side from feeding back
 * into the other.
 */
using UnityEngine.UI;
using UnityEngine;

public class UINumberBoxSliderF : UINumberBoxInputableF
{
    public Slider valueSlider;

    bool lockSliderEvent;

    protected override void Start () {
        if (valueSlider) {
            // Slider bounds are copied once at Start, so later changes to the serialized range
            // don't reach the slider.
            valueSlider.minValue = this.___dRanged.Min;
            valueSlider.maxValue = this.___dRanged.Max;
            valueSlider.value = Value;

            valueSlider.onValueChanged.AddListener(OnSliderValueChange);
            base.OnValueChanged.AddListener(SetSliderValue);
        }

        base.Start();
    }

    private void SetSliderValue (float value) {
        lockSliderEvent = true;
        // Setting the slider raises its own change event, and the lock makes OnSliderValueChange
        // ignore it.
        valueSlider.value = Mathf.Clamp(value, this.___dRanged.Min, this.___dRanged.Max);
        lockSliderEvent = false;
    }

    private void OnSliderValueChange (float v) {
        if (lockSliderEvent) {
            return;
        }
        lockSliderEvent = true;
        this.SetValue(valueSlider.value);
        lockSliderEvent = false;
    }
}
