// Stand-in for the runtime-editor asset (Battlehub.RTEditor.ViewModels): ViewModel, the data behind a window's
// view. At its Start it takes the runtime editor from IOC.
using Battlehub.RTCommon;
using UnityEngine;

namespace Battlehub.RTEditor.ViewModels
{
    public class ViewModel : MonoBehaviour
    {
        public IRTE Editor { get; private set; }

        protected virtual void Start()
        {
            Editor = IOC.Resolve<IRTE>();
        }
    }
}
