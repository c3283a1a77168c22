// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: finds the raycast-target graphics of its canvas under a screen point, front-most first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, this raycaster never skips graphics that face away from the camera and never
    /// lets 2D or 3D objects block a hit.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas canvas => GetComponent<Canvas>();

        // No camera for an overlay canvas (screen pixels are its world units).
        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        // An overlay canvas (sorting order 0) is hit before camera and world canvases.
        public override int sortOrderPriority
        {
            get
            {
                var c = canvas;
                // This gives a fixed 0 for an overlay canvas, unlike Unity, which returns that
                // canvas's sortingOrder.
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? 0 : base.sortOrderPriority;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null) return;
            var cam = eventCamera;
            var hits = new List<(Graphic graphic, int depth)>();
            foreach (var g in c.GetComponentsInChildren<Graphic>())
            {
                if (!g.raycastTarget) continue;
                int depth = g.depth;
                if (depth == -1) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (g.Raycast(eventData.position, cam)) hits.Add((g, depth));
            }
            foreach (var hit in hits.OrderByDescending(h => h.depth))
            {
                float distance = 0f;
                if (cam != null)
                {
                    distance = Vector3.Dot(cam.transform.forward, hit.graphic.transform.position - cam.transform.position);
                    if (distance < 0f) continue;
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.graphic.gameObject,
                    module = this,
                    distance = distance,
                    depth = hit.depth
                });
            }
        }
    }
}
