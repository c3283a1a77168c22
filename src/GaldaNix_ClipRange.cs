/// <summary>
/// Property wrapper holding the clip that the clip-range drawer edits, with type key 'cliprange'.
/// </summary>
public class GaldaNix_ClipRange : Property<ClipRange>
{
	public ClipRange refenceClip{get; private set;}
	public override string PropertyType => "cliprange";
	public GaldaNix_ClipRange(ClipRange clip)
	{
		refenceClip = clip;
	}
}
