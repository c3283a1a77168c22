/*
 * Edits a light direction of 0–360 through a slider and a number field that both write the
 * property and then resync each other.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
public class GaldaNixDrawer_LightDirection : TalbevikCor.PropertyDrawer<GaldaNix_LightDirection>
{
	[SerializeField] private GaldaNixDrawer_NumberField field;
	[SerializeField] private Slider slider;
	private void FieldValueChanged(float arg0)
	{
		if(reference!=null)reference.Value = arg0;
		UpdateValues();
	}

	private void SliderValueChanged(float arg0)
	{
		FieldValueChanged(arg0);
	}

	public override void SetProperty(GaldaNix_LightDirection property)
	{
		// Widgets get their first value before listeners are attached and before reference is set,
		// so this setup does not write the property.
		slider.minValue = 0;
		slider.maxValue = 360;
		slider.value = property.Value;
		field.Value = property.Value;
		slider.onValueChanged.AddListener(SliderValueChanged);
		field.OnValueChanged.AddListener(FieldValueChanged);

		this.reference = property;
	}

	public override void Refresh()
	{
		UpdateValues();
	}

	private void UpdateValues()
	{
		if(reference==null)return;

		// Writes happen only on a difference, so the slider event raised by a field edit comes
		// back here with equal values and stops.
		if(slider.value!=reference.Value)
		{
			slider.value = reference.Value;
		}
		if(field.Value !=reference.Value)
		{
			field.Value = reference.Value;
		}
	}
}
