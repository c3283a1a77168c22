// Stand-in for Unity's UnityEngine.EventSystems.StandaloneInputModule: turns the left mouse button and the mouse position of
// Input (which the start program or a test sets) into pointer enter/exit, down/up, click and drag events, as Unity's module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public class StandaloneInputModule : BaseInputModule
    {
        const float DragThreshold = 10f;

        readonly List<RaycastResult> m_Hits = new List<RaycastResult>();
        PointerEventData m_Pointer;
        GameObject m_Hovered, m_Pressed, m_Dragged;

        public override void Process()
        {
            var es = GetComponent<EventSystem>();
            Vector2 position = Input.mousePosition;
            if (m_Pointer == null) m_Pointer = new PointerEventData(es) { position = position };
            m_Pointer.delta = position - m_Pointer.position;
            m_Pointer.position = position;
            es.RaycastAll(m_Pointer, m_Hits);
            var over = m_Hits.Count > 0 ? m_Hits[0].gameObject : null;

            Hover(over);
            if (Input.GetMouseButtonDown(0)) Press(es, over);
            if (m_Dragged != null && Input.GetMouseButton(0)) Drag();
            if (Input.GetMouseButtonUp(0)) Release(over);
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            for (var ta = a != null ? a.transform : null; ta != null; ta = ta.parent)
                for (var tb = b != null ? b.transform : null; tb != null; tb = tb.parent)
                    if (ta == tb) return ta.gameObject;
            return null;
        }

        // Exit for the old object and its parents, enter for the new one and its parents, up to the parent they share.
        void Hover(GameObject over)
        {
            if (over == m_Hovered) return;
            var common = CommonRoot(m_Hovered, over);
            for (var t = m_Hovered != null ? m_Hovered.transform : null; t != null && t.gameObject != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, m_Pointer, ExecuteEvents.pointerExitHandler);
            m_Hovered = over;
            for (var t = over != null ? over.transform : null; t != null && t.gameObject != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, m_Pointer, ExecuteEvents.pointerEnterHandler);
        }

        void Press(EventSystem es, GameObject over)
        {
            m_Pointer.button = PointerEventData.InputButton.Left;
            m_Pointer.pressPosition = m_Pointer.position;
            m_Pointer.dragging = false;
            // Pressing on something that cannot be selected clears the selection.
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, m_Pointer);
            m_Pressed = ExecuteEvents.ExecuteHierarchy(over, m_Pointer, ExecuteEvents.pointerDownHandler)
                        ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            m_Dragged = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        void Drag()
        {
            if (!m_Pointer.dragging && (!m_Pointer.useDragThreshold || (m_Pointer.position - m_Pointer.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold))
            {
                ExecuteEvents.Execute(m_Dragged, m_Pointer, ExecuteEvents.beginDragHandler);
                m_Pointer.dragging = true;
            }
            if (m_Pointer.dragging && m_Pointer.delta != Vector2.zero) ExecuteEvents.Execute(m_Dragged, m_Pointer, ExecuteEvents.dragHandler);
        }

        // Up to the pressed object; a click when the release is over the object that was pressed.
        void Release(GameObject over)
        {
            ExecuteEvents.Execute(m_Pressed, m_Pointer, ExecuteEvents.pointerUpHandler);
            if (m_Pressed != null && m_Pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                ExecuteEvents.Execute(m_Pressed, m_Pointer, ExecuteEvents.pointerClickHandler);
            if (m_Pointer.dragging) ExecuteEvents.Execute(m_Dragged, m_Pointer, ExecuteEvents.endDragHandler);
            m_Pointer.dragging = false;
            m_Pressed = m_Dragged = null;
        }
    }
}
