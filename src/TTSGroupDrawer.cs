/*
 * A toggle clip whose item is a speaker group. When the item is set, the group's name becomes both
 * the label text and the GameObject's name.
 */
using Evravel.TTS;
using Evravel.TTS.Data;

using Evravel.TTS.Data.Response;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TTSGroupDrawer : DataStructClipToggle
{
    public Evravel.TTS.Data.Role.TTSSpeckerGroup group { get { return activeObject as Evravel.TTS.Data.Role.TTSSpeckerGroup; } }
    [SerializeField]
    private Text txtComponent;

    protected override void OnItemWasSet()
    {
        name = txtComponent.text = group.name;
    }

    internal void SetActive()
    {
        toggle.isOn = true;
    }
}
