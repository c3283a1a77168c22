/*
 * Base for animations aimed at a whole canvas layer. It resolves the target from targetGuid
 * through VAEditor.FindCanvas on first use, or whenever the cached reference tests false.
 */
using UnityEngine;
using UnityEngine.UI;

public class icanim_CanvasBase : ICanvasAnimate
{
    protected ICanvasLayer targetBehaviour;

    protected ICanvasLayer Target()
    {
        if (!targetBehaviour)
        {
            ResearchTarget();
        }
        return targetBehaviour;
    }



    protected void ResearchTarget()
    {
        targetBehaviour = VAEditor.FindCanvas(targetGuid);
    }

    public override string ToString()
    {
        // Reads the cached field directly, so the name is blank until Target has resolved it.
        return StartTime.ToString("0.00") + " -> " + End.ToString("0.00") + "  ## " + DisplayName + " (" + targetBehaviour?.name + ") ";
    }
}
