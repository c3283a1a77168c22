/*
 * Couples two sliders with two input fields: volume runs from 1 to 100 and starts at 50, and
 * speech rate runs from -500 to 500 and starts at 0. A change on either slider rewrites both
 * fields and raises onValueChanged. Ending an edit in a field sets the matching slider.
 */
using Evravel.TTS.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TTSConfigTougue : MonoBehaviour
{
    [SerializeField]
    private Slider volume, speech;
    [SerializeField]
    private InputField volumeField, speechField;

    [HideInInspector]
    public UnityEvent onValueChanged = new UnityEvent();
    public int Volume { get { return GetVolume(); } }
    public int SpeechRate { get { return GetSpeechRate(); } }

    private void Start()
    {
        volume.maxValue = 100;
        volume.minValue = 1;
        speech.minValue = -500;
        speech.maxValue = 500;

        volume.onValueChanged.AddListener(onvaluechanged);
        speech.onValueChanged.AddListener(onvaluechanged);

        volumeField.onEndEdit.AddListener(submitVolumeValue);
        speechField.onEndEdit.AddListener(submitSpeechValue);
        // Four characters hold the widest speech value, "-500".
        speechField.characterLimit = 4;

        volume.value = 50;
        speech.value = 0;
    }


    private void submitSpeechValue(string arg0)
    {
        if (string.IsNullOrEmpty(arg0))
        {
            speech.value = 0;
            return;
        }

        // The Slider clamps values that fall outside its range, so typing 900 sets 500 and the
        // field is then rewritten to "500".
        speech.value = int.Parse(arg0);
    }

    private void submitVolumeValue(string arg0)
    {
        if (string.IsNullOrEmpty(arg0))
        {
            // An empty field sets 0, which the slider clamps to its minimum of 1.
            volume.value = 0;
            return;
        }

        volume.value = int.Parse(arg0);
    }

    void onvaluechanged(float arg0)
    {
        volumeField.text = Volume.ToString();
        speechField.text = SpeechRate.ToString();
        onValueChanged.Invoke();
    }

    private int GetVolume()
    {
        // Never returns less than 1; for example, a value of 0 becomes 1.
        int lvm = (int)volume.value;
        if (lvm <= 0)
        {
            lvm = 1;
        }

        return lvm;
    }

    private int GetSpeechRate()
    {
        return (int)speech.value;
    }


}
