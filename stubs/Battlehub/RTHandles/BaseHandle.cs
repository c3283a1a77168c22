// Stand-in for the runtime-editor asset (Battlehub.RTHandles): the transform handles (move, rotate, scale). Each
// is a component that raises BeforeDrag when a drag of it starts and Drop when it ends; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace Battlehub.RTHandles
{
    public enum RuntimeHandleAxis
    {
        None,
        X,
        Y,
        Z,
    }

    [System.Serializable]
    public class BaseHandleUnityEvent : UnityEvent<BaseHandle>
    {
    }

    public class BaseHandle : MonoBehaviour
    {
        public BaseHandleUnityEvent BeforeDrag = new BaseHandleUnityEvent();

        public BaseHandleUnityEvent Drop = new BaseHandleUnityEvent();
    }

    public class PositionHandle : BaseHandle
    {
    }

    public class RotationHandle : BaseHandle
    {
    }

    public class ScaleHandle : BaseHandle
    {
    }
}
