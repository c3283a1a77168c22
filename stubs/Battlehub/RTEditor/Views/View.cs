// Stand-in for the runtime-editor asset (Battlehub.RTEditor.Views): View, the component of a window's UI; its
// Start is the message the project's views extend.
using UnityEngine;

namespace Battlehub.RTEditor.Views
{
    public class View : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }
}
