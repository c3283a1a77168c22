/*
 * Holds serialized references to four playback buttons, with no behaviour attached here.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraEditorPlayerBar : MonoBehaviour
{
    [SerializeField]
    private Button play;
    [SerializeField]
    private Button pause;
    [SerializeField]
    private Button quick;
    [SerializeField]
    private Button mute;
}
