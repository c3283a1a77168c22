/*
 * A list clip that wraps a Toggle and raises onActived each time the toggle is switched on, never
 * when it is switched off. Prepare clears those listeners, so a clip that is set up again starts
 * with no handlers from its previous item.
 */
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DataStructClipToggle : DataStructClip
{
    [SerializeField]
    protected Toggle toggle;
    public UnityEvent onActived = new UnityEvent();
    public override void Prepare()
    {
        base.Prepare();
        onActived.RemoveAllListeners();
    }

    protected virtual void Start()
    {
        toggle.onValueChanged.AddListener(toggleValueChanged);
    }

    void toggleValueChanged(bool arg0)
    {
        if (arg0)
        {
            onActived?.Invoke();
        }
    }

    public void SetToggleValue(bool val)
    {
        if (toggle)
        {
            toggle.isOn = val;
        }
    }


}
