/*
 * Slider-and-field editor for one value. Moving the slider stores its value. Typing in the field
 * moves the slider, clamped to min..max. Update copies the stored value back into the field
 * whenever they differ.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PropertyPop_Spacing : MonoBehaviour
{
    [SerializeField]
    private Text titile;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private GaldaNixDrawer_NumberField field;

    [HideInInspector]
    public float min;
    [HideInInspector]
    public float max=1;

    public float value
    {
        get; set;
    }

    // Use this for initialization
    void Start()
    {
        slider.onValueChanged.AddListener(UpdateValue);
        field.OnValueChanged.AddListener(UpdateSliderValue);
    }

    void Update()
    {
        if (field.Value != value)
            field.Value = value;
    }

    public void SetTitle(string title)
    {
        titile.text = title;
    }

    void UpdateSliderValue(float arg0)
    {
        // With min 0 and max 1, typing 1.4 sets the slider to 1. The slider's event then stores 1,
        // and the next Update shows 1 in the field.
        slider.value = Mathf.Clamp(arg0, min, max);

    }

    void UpdateValue(float arg0)
    {
        value = arg0;
        
    }

    internal void SetOff()
    {
        TalbevikDebug.NotImplementedException();
    }

    internal void SetOn(Func<float> get, Action<float> set)
    {
        TalbevikDebug.NotImplementedException();
    }
}
