/// <summary>
/// Clip whose Seek and ReloadParameters do nothing; it only stores the given component.
/// </summary>
public class AnimSc_T01_ActiveGameObject : AnimSc_Base
{
	public AnimSc_T01_ActiveGameObject(AnimateTransformAnimate component)
	{
		Component = component;
	}
	public override void Seek(float time)
	{
	}

	public override void ReloadParameters()
	{
	}
}
