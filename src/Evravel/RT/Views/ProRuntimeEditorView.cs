/*
 * View for the ProRuntimeEditor window, adding nothing beyond the base View.
 */
using Battlehub.RTEditor.Views;
using UnityEngine;
namespace Evravel.RT.Views
{
    public class ProRuntimeEditorView : View
    {
        protected override void Start()
        {
            base.Start();
        }
    }
}
