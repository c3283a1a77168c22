// Stand-in for the runtime-editor asset (Battlehub.RTHandles): RuntimeSceneComponent, the scene view's camera
// controller with its three transform handles. Focus turns to the selected object and brings the camera close
// enough to see all of it.
using Battlehub.RTCommon;
using UnityEngine;

namespace Battlehub.RTHandles
{
    public class RuntimeSceneComponent : MonoBehaviour
    {
        private PositionHandle m_positionHandle;
        private RotationHandle m_rotationHandle;
        private ScaleHandle m_scaleHandle;

        public PositionHandle PositionHandle => m_positionHandle ?? (m_positionHandle = CreateHandle<PositionHandle>());

        public RotationHandle RotationHandle => m_rotationHandle ?? (m_rotationHandle = CreateHandle<RotationHandle>());

        public ScaleHandle ScaleHandle => m_scaleHandle ?? (m_scaleHandle = CreateHandle<ScaleHandle>());

        /// <summary>
        /// Looks at the centre of the selected object's bounds, from as far away along the present view direction
        /// as the bounds are wide (at least one unit). Without a selected object nothing moves.
        /// </summary>
        public void Focus()
        {
            GameObject selected = IOC.Resolve<IRTE>()?.Selection.activeGameObject;
            if (selected == null)
            {
                return;
            }
            ExposeToEditor exposed = selected.GetComponent<ExposeToEditor>();
            Bounds bounds = exposed != null ? exposed.CalculateBounds(0.1f) : new Bounds(selected.transform.position, Vector3.one);
            float distance = Mathf.Max(bounds.extents.magnitude * 2f, 1f);
            transform.position = bounds.center - transform.forward * distance;
        }

        private T CreateHandle<T>() where T : BaseHandle
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParent(transform, false);
            return go.AddComponent<T>();
        }
    }
}
