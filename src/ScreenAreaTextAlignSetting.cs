/*
 * Maps a row of toggles to a VisionTextAlignment by index. The getter returns the first toggle
 * that is on, or Left if none is on, and user toggling raises OnValueWasSet.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenAreaTextAlignSetting : MonoBehaviour
{
    [SerializeField]
    private Toggle[] toggles;
    public VisionTextAlignment Alignment
    {
        get
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                    return (VisionTextAlignment)i;
            }
            return VisionTextAlignment.Left;
        }
        // The value is ignored, and listeners read Alignment back from the toggles.
        private set
        {
            OnValueWasSet?.Invoke();
        }
    }

    private void Start()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            // Each listener captures its own copy of the index. Example: the third toggle turning
            // on means (VisionTextAlignment)2.
            var index = i;
            toggles[i].onValueChanged.AddListener(state =>
            {
                // Only toggles turning on raise the event, and never while SetAlignment is writing
                // them.
                if (!lockEvent)
                    if (state)
                        Alignment = (VisionTextAlignment)index;
            });
        }
    }

    public UnityEngine.Events.UnityEvent OnValueWasSet = new UnityEngine.Events.UnityEvent();
    private bool lockEvent;

    public void SetAlignment(VisionTextAlignment value)
    {
        // This guard keeps programmatic changes from raising OnValueWasSet.
        lockEvent = true;
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = (i == (int)value);
        }
        lockEvent = false;
    }
}
