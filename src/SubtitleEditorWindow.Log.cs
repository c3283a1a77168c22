/*
 * Adds the inspector-assigned text logger where the subtitle editor shows messages.
 */
using UnityEngine;

public partial class SubtitleEditorWindow {
    [SerializeField]
    public uguiTextLogger Log;
}
