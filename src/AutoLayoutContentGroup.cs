/*
 * Tracks which container the pointer is over during drag and drop: containers report enter and
 * exit here, the current one is tinted via its Enter and Exit, and ContentUGUI drops into
 * GetLastActive on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AutoLayoutContentGroup : MonoBehaviour
{
    ContainerUGUI HoveredContainer;


    /// <summary>
    /// Never cleared on exit, so a release outside every container still targets the last one
    /// entered.
    /// </summary>
    ContainerUGUI LastHoverd;

    internal void MarkContainerEnter(ContainerUGUI container)
    {
        LastHoverd = container;
        HoveredContainer?.Exit();
        HoveredContainer = container;
        HoveredContainer.Enter();
      
    }

    internal void MarkContainerExit(ContainerUGUI container)
    {
        if (HoveredContainer == container)
        {
            HoveredContainer = null;
            container?.Exit();
        }
    }

    public ContainerUGUI GetLastActive()
    {
        return LastHoverd;
    }

    ContentUGUI lastActive;
    internal void ResetDeadZoom(ContentUGUI item)
    {
        lastActive = item;
    }

    public ContainerUGUI GetActive()
    {
        return HoveredContainer;
    }

    internal void Join(ContentUGUI contentUGUI)
    {
        GetActive()?.Join(contentUGUI);
    }


}
