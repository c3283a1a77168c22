/// <summary>
/// Clip that stores its component; Seek does nothing and the other hooks keep the base versions.
/// </summary>
public class AnimSc_T01_DeactiveGameObject : AnimSc_Base
{
	public AnimSc_T01_DeactiveGameObject(AnimateTransformAnimate component)
	{
		Component = component;
	}

	public override void Seek(float time)
	{
	}
}
