// Stand-in for HardCodeLab.TutorialMaster's TutorialMasterManager (a tutorial asset): plays the
// tutorials set up in the scene. Plain: keeps which tutorial was started; nothing is shown.
using UnityEngine;

namespace HardCodeLab.TutorialMaster
{
    public class TutorialMasterManager : MonoBehaviour
    {
        public int ActiveTutorialIndex { get; private set; }

        public void StartTutorial(int tutorialIndex)
        {
            ActiveTutorialIndex = tutorialIndex;
        }
    }
}
