/*
 * Edits an HDR intensity in the range -10 to 10 through a slider, a decimal input field and four
 * step buttons (-2, -1, +1, +2), keeping the widgets in sync and raising onIntensityChanged.
 * SetHDR tints a base graphic and each button's Image with the given color, shifted by the
 * button's step through the HDR extension. Assigning slider.value and text fires those widgets'
 * listeners, which re-enter setValueInside. Unity's no-op on an unchanged slider value, together
 * with the field handler's comparison, ends the loop, so one edit can raise the event more than
 * once.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace TalbevikCor.Unity.Common
{

    public class ColorPickerHDRIntensity : MonoBehaviour
    {
        [SerializeField]
        Slider slider;
        [SerializeField]
        InputField valueField;
        [SerializeField]
        Button reduce2;
        [SerializeField]
        Button reduce1;
        [SerializeField]
        Button add1;
        [SerializeField]
        Button add2;
        [SerializeField]
        Graphic hdrBase;

        Image graphic1;
        Image graphic2;
        Image graphic3;
        Image graphic4;

        public UnityFloatEvent onIntensityChanged = new UnityFloatEvent();

        // Start is called before the first frame update
        void Start()
        {
            slider.minValue = -10;
            slider.maxValue = 10;

            valueField.contentType = InputField.ContentType.DecimalNumber;
            valueField.characterLimit = 5;

            graphic1 = reduce2.GetComponent<Image>();
            graphic2 = reduce1.GetComponent<Image>();
            graphic3 = add1.GetComponent<Image>();
            graphic4 = add2.GetComponent<Image>();

            slider.onValueChanged.AddListener(slidervalueChanged);
            valueField.onValueChanged.AddListener(valuefieldValueChanged);

            // Steps start from the slider's current value and are clamped, so +2 at 9.5 gives 10.
            reduce2.onClick.AddListener(() => { setValueInside(getValueInside() - 2); });
            reduce1.onClick.AddListener(() => { setValueInside(getValueInside() - 1); });
            add1.onClick.AddListener(() => { setValueInside(getValueInside() + 1); });
            add2.onClick.AddListener(() => { setValueInside(getValueInside() + 2); });

            // Starts at 0, which also raises onIntensityChanged once the listeners are attached.
            setValueInside(0);
        }

        public float GetValue()
        {
            return slider.value;
        }

        public void SetHDR(Color hdr)
        {
            // Alpha is forced to 1, and .gamma converts each color from linear to gamma space for
            // display.
            hdr.a = 1;
            hdrBase.color = hdr.gamma;
            graphic1.color = hdr.HDR(-2).gamma;
            graphic2.color = hdr.HDR(-1).gamma;
            graphic3.color = hdr.HDR(1).gamma;
            graphic4.color = hdr.HDR(2).gamma;
        }

        void valuefieldValueChanged(string arg0)
        {
            // "F" formats with two decimals in the current culture, so commas are turned into
            // points before the invariant parse: "1,50" reads as 1.5.
            if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
            {
                if (slider.value != result)
                    setValueInside(result);
            }
        }

        void slidervalueChanged(float arg0)
        {
            setValueInside(arg0);
        }

        private float getValueInside()
        {
            return slider.value;
        }

        private void setValueInside(float value)
        {

            value = setIntensityValueGUIInside(value);
            onIntensityChanged.Invoke(value);
        }

        private float setIntensityValueGUIInside(float value)
        {
            value = Mathf.Clamp(value, -10, 10);
            slider.value = value;
            // Text such as "1.23" for 1.234 parses back unequal to the slider, so the field
            // handler sets 1.23 once more.
            valueField.text = value.ToString("F");
            return value;
        }

        internal void SetIntensity(float intensity)
        {
            // Skips the direct event call, but a changed slider value still reaches setValueInside
            // through the slider's listener.
            setIntensityValueGUIInside(intensity);
        }
    }
}
