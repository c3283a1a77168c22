/*
 * Edits a light height of 0–180 through a slider and a number field kept in step: either widget
 * writes the property, then both are resynced from it.
 */
using UnityEngine;
using UnityEngine.UI;
public class GaldaNixDrawer_LightHeight : TalbevikCor.PropertyDrawer<GaldaNix_LightHeight>
{
    [SerializeField] private GaldaNixDrawer_NumberField field;
    [SerializeField] private Slider slider;
    private void FieldValueChanged(float arg0)
    {
        if (reference != null) reference.Value = arg0;
        UpdateValues();
    }

    private void SliderValueChanged(float arg0)
    {
        FieldValueChanged(arg0);
    }

    public override void Refresh()
    {
        UpdateValues();
    }

    private void UpdateValues()
    {
        // With no property bound yet, widget changes are neither stored nor mirrored to the other
        // widget.
        if (reference == null) return;

        if (slider.value != reference.Value)
        {
            slider.value = reference.Value;
        }
        if (field.Value != reference.Value)
        {
            field.Value = reference.Value;
        }
    }

	public override void SetProperty(GaldaNix_LightHeight property)
	{
		// First values are set before the listeners and the reference, so this setup does not
		// write back.
		slider.minValue = 0;
        slider.maxValue = 180;
        slider.value = property.Value;
        field.Value = property.Value;
        slider.onValueChanged.AddListener(SliderValueChanged);
        field.OnValueChanged.AddListener(FieldValueChanged);

        this.reference = property;
	}
}
