/*
 * Base for animations aimed at a single graphic. It resolves the target from targetGuid through
 * VAEditor.Find on first use, or whenever the cached reference tests false.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision;


public class icanim_GraphicBase : ICanvasAnimate
{
    /// <summary>
    /// Private, so subclasses reach the graphic only through Target.
    /// </summary>
    VisionGraphicBehaviour targetBehaviour;

    protected VisionGraphicBehaviour Target()
    {
        if (!targetBehaviour)
        {
            ResearchTarget();
        }
        return targetBehaviour;
    }



    protected void ResearchTarget()
    {
        targetBehaviour = VAEditor.Find<VisionGraphicBehaviour>(targetGuid);
    }

    public override string ToString()
    {
        return string.Format("from {0} to {1} -{2} ({3}) ", StartTime, End, DisplayName, targetBehaviour?.name);
    }
}
