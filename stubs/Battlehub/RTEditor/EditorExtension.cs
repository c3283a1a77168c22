// Stand-in for the runtime-editor asset (Battlehub.RTEditor): EditorExtension, a component that adds to the
// editor (windows, menu entries). OnInit runs once the editor's objects are awake, at the component's Start.
using UnityEngine;

namespace Battlehub.RTEditor
{
    public class EditorExtension : MonoBehaviour
    {
        protected virtual void Start()
        {
            OnInit();
        }

        protected virtual void OnInit()
        {
        }
    }
}
