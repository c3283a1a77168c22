// Stand-in for the runtime-editor asset (Battlehub.RTEditor.Views): View, the component of a window's UI. At its
// Start it takes the view model on the same object.
using Battlehub.RTEditor.ViewModels;
using UnityEngine;

namespace Battlehub.RTEditor.Views
{
    public class View : MonoBehaviour
    {
        public ViewModel ViewModel { get; private set; }

        protected virtual void Start()
        {
            ViewModel = GetComponent<ViewModel>();
        }
    }
}
