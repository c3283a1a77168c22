// Stand-in for Unity's UnityEngine.UI.Shadow and RectMask2D: components the project adds; with nothing drawn there is no shadow or clip to make.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour { }

    public class RectMask2D : UIBehaviour { }
}
