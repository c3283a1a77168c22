/*
 * Bindable view model for the ProRuntimeEditor window; its Start only runs the base ViewModel
 * setup.
 */
using Battlehub.RTEditor.ViewModels;
using UnityEngine;
using UnityWeld.Binding;

namespace Evravel.RT.ViewModels
{
    [Binding]
    public class ProRuntimeEditorViewModel : ViewModel
    {
        protected override void Start()
        {
            base.Start();
        }
    }
}
