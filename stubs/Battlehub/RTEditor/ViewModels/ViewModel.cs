// Stand-in for the runtime-editor asset (Battlehub.RTEditor.ViewModels): ViewModel, the data behind a window's
// view; its Start is the message the project's view models extend.
using UnityEngine;

namespace Battlehub.RTEditor.ViewModels
{
    public class ViewModel : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }
}
