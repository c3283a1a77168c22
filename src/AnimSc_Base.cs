/// <summary>
/// 动画.
/// </summary>
public abstract class AnimSc_Base : I3DAnimationClip, IPlayableObject
{
	/// <summary>
	/// Each concrete clip implements this to apply its state at a timeline time.
	/// </summary>
	public abstract void Seek(float time);

	public AnimateInfoClip AnimateClip { get; set; }
	/// <summary>
	/// Clips made by the default factory start with this set to null.
	/// </summary>
	public AnimateTransformAnimate Component { get; set; }

	/// <summary>
	/// These base versions only report not-implemented through the debug helper.
	/// </summary>
	public virtual void Prepare()
	{
		TalbevikDebug.NotImplementedException();
	}

	public virtual void QuitPlay()
	{
		TalbevikDebug.NotImplementedException();
	}

	public virtual void ReloadParameters()
	{
		TalbevikDebug.NotImplementedException();
	}
}
