/// <summary>
/// A timeline clip range that carries string parameters and its catalog AnimationInfo;
/// AnimationInfo.Class names the clip type to build.
/// </summary>
public class AnimateInfoClip : ClipRange
{
	public string[] Parameters;
	public AnimationInfo AnimationInfo;


	/// <summary>
	/// Makes if (clip) work as a null check.
	/// </summary>
	public static implicit operator bool(AnimateInfoClip input)
	{
		return input != null;
	}
}

public class AnimationInfo
{
	public string Name;
	public string Icon;
	public string Type;
	public string[] Keywords;
	public string Class;
}
