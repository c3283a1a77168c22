/*
 * Carries a character and its dialog content to the dialog preset drawer, which rewrites the
 * content's dialogID.
 */
using Vision.MovieDirector;

public class GaldaNix_DialogPresets : Property<int>
{
	private CharacterBehaviour role;
	public CharacterBehaviour Role => role;
	public CharacterDialogContent Content { get; }

	public GaldaNix_DialogPresets(CharacterBehaviour ctrl, CharacterDialogContent reference)
	{
		Content = reference;
		role = ctrl;
	}

	public override string PropertyType => "dialogpreset";
}
