// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system, the selected object and RaycastAll.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        // The first enabled event system, as in Unity.
        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // Sends OnDeselect to the old selection and OnSelect to the new one.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        // Every active raycaster adds its hits; the front-most hit comes first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var module in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (module != null && module.IsActive()) module.Raycast(eventData, raycastResults);
            }
            // OrderBy is stable, so hits that tie keep the order their raycasters gave.
            var sorted = raycastResults
                .OrderByDescending(r => r.module.sortOrderPriority)
                .ThenByDescending(r => r.depth)
                .ThenBy(r => r.distance)
                .ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        // Unity runs the input module of the current event system once a frame.
        protected virtual void Update()
        {
            if (current != this) return;
            var module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }
    }
}
