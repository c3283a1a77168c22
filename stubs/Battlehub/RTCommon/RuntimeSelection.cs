// Stand-in for the runtime-editor asset (Battlehub.RTCommon): the editor's selection, as plain state that
// raises SelectionChanged (with the objects that were selected before and are not destroyed) whenever it changes,
// and tells each newly selected object's ExposeToEditor through its Selected event.
using System.Linq;
using UnityEngine;

namespace Battlehub.RTCommon
{
    public delegate void RuntimeSelectionChanged(Object[] unselectedObjects);

    public interface IRuntimeSelection
    {
        event RuntimeSelectionChanged SelectionChanged;

        bool Enabled { get; set; }

        Object activeObject { get; set; }

        GameObject activeGameObject { get; set; }

        Object[] objects { get; set; }

        GameObject[] gameObjects { get; }
    }

    public class RuntimeSelection : IRuntimeSelection
    {
        private Object m_activeObject;
        private Object[] m_objects = new Object[0];

        public event RuntimeSelectionChanged SelectionChanged;

        /// <summary>While false the selection does not change.</summary>
        public bool Enabled { get; set; } = true;

        public Object activeObject
        {
            get { return m_activeObject; }
            set { Set(value, value == null ? null : new[] { value }); }
        }

        public GameObject activeGameObject
        {
            get { return m_activeObject as GameObject; }
            set { activeObject = value; }
        }

        /// <summary>
        /// The selected objects; the active object stays if it is among them, otherwise the first becomes active.
        /// </summary>
        public Object[] objects
        {
            get { return m_objects; }
            set
            {
                Object[] selected = value == null ? new Object[0] : value.Where(o => o != null).Distinct().ToArray();
                Object active = selected.Contains(m_activeObject) ? m_activeObject : selected.FirstOrDefault();
                Set(active, selected);
            }
        }

        public GameObject[] gameObjects
        {
            get { return m_objects.OfType<GameObject>().ToArray(); }
        }

        private void Set(Object active, Object[] selected)
        {
            if (!Enabled)
            {
                return;
            }
            selected = selected ?? new Object[0];
            if (active == m_activeObject && selected.SequenceEqual(m_objects))
            {
                return;
            }
            // a destroyed object is no longer selected, and is not handed on
            Object[] unselected = m_objects.Where(o => o != null).ToArray();
            m_activeObject = active;
            m_objects = selected;
            SelectionChanged?.Invoke(unselected);
            foreach (GameObject go in selected.Except(unselected).OfType<GameObject>())
            {
                ExposeToEditor exposed = go.GetComponent<ExposeToEditor>();
                if (exposed != null && exposed.Selected != null)
                {
                    exposed.Selected.Invoke(exposed);
                }
            }
        }
    }
}
