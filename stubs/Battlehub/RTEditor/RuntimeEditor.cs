// Stand-in for the runtime-editor asset (Battlehub.RTEditor): RuntimeEditor, the scene's editor object. When its
// component wakes it registers itself in IOC as IRTE, with its selection, tools and undo history. Delete and
// Duplicate are recorded in the undo history; a deleted object is marked destroyed (hidden).
using System.Linq;
using Battlehub.RTCommon;
using UnityEngine;

namespace Battlehub.RTEditor
{
    public class RuntimeEditor : MonoBehaviour, IRTE
    {
        public IRuntimeSelection Selection { get; } = new RuntimeSelection();

        public RuntimeTools Tools { get; } = new RuntimeTools();

        public IRuntimeUndo Undo { get; } = new RuntimeUndo();

        protected virtual void Awake()
        {
            IOC.Register<IRTE>(this);
        }

        protected virtual void OnDestroy()
        {
            IOC.Unregister<IRTE>(this);
        }

        /// <summary>
        /// Copies the objects (but those that may not be duplicated) under their parents and selects the copies;
        /// the copies are recorded in the undo history.
        /// </summary>
        public void Duplicate(GameObject[] gameObjects)
        {
            if (gameObjects == null || gameObjects.Length == 0)
            {
                return;
            }
            GameObject[] copies = gameObjects.Where(go => go != null && Allows(go, e => e.CanDuplicate))
                .Select(go => Instantiate(go, go.transform.parent)).ToArray();
            Undo.BeginRecord();
            foreach (GameObject copy in copies)
            {
                GameObject target = copy;
                Undo.CreateRecord(target, null, null, record => SetDeleted(target, false), record => SetDeleted(target, true));
            }
            Undo.EndRecord();
            Selection.objects = copies;
        }

        /// <summary>
        /// Marks the objects (but those that may not be deleted) destroyed, hiding them, and unselects them;
        /// the delete is recorded in the undo history.
        /// </summary>
        public void Delete(GameObject[] gameObjects)
        {
            if (gameObjects == null || gameObjects.Length == 0)
            {
                return;
            }
            GameObject[] targets = gameObjects.Where(go => go != null && Allows(go, e => e.CanDelete)).ToArray();
            Undo.BeginRecord();
            foreach (GameObject go in targets)
            {
                GameObject target = go;
                Undo.CreateRecord(target, null, null, record => SetDeleted(target, true), record => SetDeleted(target, false));
                SetDeleted(target, true);
            }
            Undo.EndRecord();
            Selection.objects = Selection.objects.Where(o => !targets.Contains(o as GameObject)).ToArray();
        }

        private static bool Allows(GameObject go, System.Func<ExposeToEditor, bool> rule)
        {
            ExposeToEditor exposed = go.GetComponent<ExposeToEditor>();
            return exposed == null || rule(exposed);
        }

        private static bool SetDeleted(GameObject go, bool deleted)
        {
            if (go == null)
            {
                return false;
            }
            ExposeToEditor exposed = go.GetComponent<ExposeToEditor>();
            if (exposed != null)
            {
                exposed.MarkAsDestroyed = deleted;
            }
            else
            {
                go.SetActive(!deleted);
            }
            return true;
        }
    }
}
