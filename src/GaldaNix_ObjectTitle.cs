/*
 * String property that reads and writes the given scene object's name directly and keeps no value
 * of its own.
 */
using UnityEngine;

public class GaldaNix_ObjectTitle : Property<string>
{
    public override string PropertyType => "objectname";
	private SceneObjectMono reference;

	public GaldaNix_ObjectTitle(SceneObjectMono obj)
	{
		this.reference = obj;
		Get = () => obj.name;
		Set = (_name) => obj.name = _name;
	}
}
