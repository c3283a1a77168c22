/*
 * Float property for light direction, with type key 'lightdir'.
 */
using Newtonsoft.Json.Linq;
using Vision.MovieDirector;

public class GaldaNix_LightDirection : Property<float>
{
	public override string PropertyType => "lightdir";
}
