/*
 * Property holding the TMP style control whose font material the text-detail drawer edits.
 */
using Vision.MovieDirector;

public class GaldaNix_TextDetail : Property<int>
{
    public override string PropertyType => "textdetail";
	internal VisionTextBehaviourTMProStyleControl component;

	public GaldaNix_TextDetail(VisionTextBehaviourTMProStyleControl styleCtrl)
	{
		component = styleCtrl;
	}
}
