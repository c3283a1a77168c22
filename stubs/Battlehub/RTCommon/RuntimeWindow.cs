// Stand-in for the runtime-editor asset (Battlehub.RTCommon): the editor's windows (scene view, game view, ...),
// components on the window's UI; nothing is drawn.
using UnityEngine;

namespace Battlehub.RTCommon
{
    public class RuntimeWindow : MonoBehaviour
    {
    }

    /// <summary>A window that shows what a camera sees (the scene view).</summary>
    public class RuntimeCameraWindow : RuntimeWindow
    {
    }
}
