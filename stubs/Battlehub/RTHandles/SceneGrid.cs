// Stand-in for the runtime-editor asset (Battlehub.RTHandles): SceneGrid, the grid shown in a scene window. It
// keeps the window it belongs to; nothing is drawn.
using Battlehub.RTCommon;
using UnityEngine;

namespace Battlehub.RTHandles
{
    public class SceneGrid : MonoBehaviour
    {
        public RuntimeWindow Window { get; set; }
    }
}
