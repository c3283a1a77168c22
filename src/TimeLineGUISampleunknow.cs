/*
 * Abstract timeline sample whose redraw calls the debug not-implemented helper and whose
 * known-clip collection is null.
 */
using System.Collections.Generic;


public abstract class TimeLineGUISampleunknow : TimeLineGUISample
{

    public override void RedrawContent(ClipRange clip)
    {
        TalbevikDebug.NotImplementedException();
    }

    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        return null;
    }
}
