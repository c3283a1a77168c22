/*
 * A popup with two colour swatch buttons and a slider paired with a number field. Clicking a
 * swatch opens the shared colour Picker next to it, and while that swatch is picking, Update
 * copies the picker's live colour onto it. Once the picker closes, the final colour is handed to
 * that swatch's submit method. The number field drives the slider, clamped to min..max.
 */
using static Evravel.ColorPicker;
using UnityEngine;
using UnityEngine.UI;

public class PropertyPop_FontStyleEditor : PropertyPop
{

    [SerializeField]
    private Button color1;
    [SerializeField]
    private Button color2;
    [SerializeField]
    private Slider valueSlider;
    [SerializeField]
    private GaldaNixDrawer_NumberField valueField;

    [HideInInspector]
    public float min = 0f;
    [HideInInspector]
    public float max = 1f;

    /// <summary>
    /// The pick methods set only one of m_pick_1 and m_pick_2; Update checks the first before the
    /// second.
    /// </summary>
    private bool m_pick_1;

    private bool m_pick_2;

    public Color Color1 { get; set; }
    public Color Color2 { get; set; }

    public float Value1 { get; set; }

    private void Start()
    {
        RegisterEvent();
    }

    private void Update()
    {
        if (m_pick_1)
        {
            color1.targetGraphic.color = Picker.GetColor(false);
            if (!Picker.gameObject.activeInHierarchy)
            {
                m_pick_1 = false;
                SubmitColorForPicker1(Picker.GetColor(true));
            }

        }
        else if (m_pick_2)
        {
            color2.targetGraphic.color = Picker.GetColor(false);
            if (!Picker.gameObject.activeInHierarchy)
            {
                m_pick_2 = false;
                SubmitColorForPicker2(Picker.GetColor(true));
            }
        }

    }

    private void SubmitColorForPicker2(Color color)
    {
    }

    private void SubmitColorForPicker1(Color color)
    {
    }

    private void RegisterEvent()
    {
        color1.onClick.AddListener(PickColorForColor1);
        color2.onClick.AddListener(PickColorForColor2);
        valueSlider.onValueChanged.AddListener(UpdateValue1);
        valueField.OnValueChanged.AddListener(UpdateSliderValue);
    }

    private void UpdateSliderValue(float arg0)
    {
        // Out-of-range field values are pinned: 1.7 with the default 0..1 range sets the slider to
        // 1.
        valueSlider.value = Mathf.Clamp(arg0, min, max);
    }

    private void UpdateValue1(float arg0)
    {
    }

    private void PickColorForColor2()
    {
        m_pick_1 = false;
        m_pick_2 = true;
        Picker.SetOn(color2.targetGraphic.color);
        // Places the picker relative to the clicked button with offsets 45 and -60.
        Picker.ApplyTargetPosition(color2.transform, 45, -60);
    }

    private void PickColorForColor1()
    {
        m_pick_1 = true;
        m_pick_2 = false;
        Picker.SetOn(color1.targetGraphic.color);
        Picker.ApplyTargetPosition(color1.transform, 45, -60);
    }


}
