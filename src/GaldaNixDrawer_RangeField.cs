/*
 * Joins a slider and a number field into one range control. A change in either is copied to the
 * other when the values differ, then onValueChanged is raised with the number field's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_RangeField : GaldaNixDrawer_MAT_MODULE_FIELD
{
	[SerializeField] private Slider slider;
	[SerializeField] private GaldaNixDrawer_NumberField number;
	public float Value => number.Value;
    public UnityFloatEvent onValueChanged = new UnityFloatEvent();

    protected override void Start()
	{
		base.Start();
		slider.onValueChanged.AddListener(SliderValueChanged);
		number.OnValueChanged.AddListener(NumberValueChanged);
	}

	/// <summary>
	/// The range is set before the value, so the slider clamps it to its new bounds.
	/// </summary>
	public void SetValue(float value , float min , float max)
	{
		// A value outside the range, such as 150 for 0–100, is clamped to 100 by the slider only;
		// the number field receives 150 first.
		SetRange(min,max);
		number.Value = value;
		slider.value = value;
	}

	public void SetRange(float min , float max)
	{
		slider.minValue = min;
		slider.maxValue = max;
	}

	private void NumberValueChanged(float arg0)
	{
		if(slider.value!=arg0)
		{
			slider.value = arg0;
		}
		OnValueChanged();
	}

	private void SliderValueChanged(float arg0)
	{
		if(number.Value!=arg0)
		{
			number.Value = arg0;
		}
		OnValueChanged();
	}

	private void OnValueChanged()
	{
		onValueChanged?.Invoke(number.Value);
	}
}
