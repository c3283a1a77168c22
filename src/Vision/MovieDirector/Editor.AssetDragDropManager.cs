/*
 * Tracks one drag at a time in static fields. Calls made for any object other than the one passed
 * to BeginDrag are ignored.
 */
using UnityEngine;

namespace Vision.MovieDirector
{
    public static partial class Editor
    {
        /// <summary>
        /// 资源面板条目拖到场景里: BeginDrag 开始, 拖动中每帧 Draing 用光标处的射线找落点 (没碰到碰撞体时落在地面上),
        /// Drop 时把最后的落点交给条目的 OnDrop. 未开始的拖动 (如资源尚未就绪) 的 Drop 被忽略.
        /// </summary>
        internal static class AssetDragDropManager
        {
            private static IDragDropObject m_Dragging;
            private static bool m_HasHit;
            private static RaycastHit m_Hit;

            internal static void BeginDrag(IDragDropObject obj)
            {
                m_Dragging = obj;
                m_HasHit = false;
            }

            internal static void Draing(IDragDropObject obj)
            {
                if (obj == null || obj != m_Dragging)
                    return;
                var cam = Camera.main;
                var ray = cam != null ? cam.ScreenPointToRay(Input.mousePosition) : default;
                // With no main camera the result is no hit. Otherwise a physics raycast is tried
                // before the ground test, and the result is kept until the next call.
                m_HasHit = cam != null && (Physics.Raycast(ray, out m_Hit) || VisionModelDeployer.HitTestGround(ray, out m_Hit));
            }

            internal static void Drop(IDragDropObject obj)
            {
                if (obj == null || obj != m_Dragging)
                    return;
                // One last ray test makes the hit match the release position. State is then
                // cleared before OnDrop, so a drag begun inside the callback is not wiped.
                Draing(obj);
                var hashit = m_HasHit;
                var hit = m_Hit;
                m_Dragging = null;
                m_HasHit = false;
                obj.OnDrop(hashit, hit);
            }
        }
    }
}
