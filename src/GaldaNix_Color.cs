/*
 * Color property that keeps its own value, starting white, and raises OnValueChanged on every set.
 */
using UnityEngine;

public class GaldaNix_Color : Property<Color>
{
	public override string PropertyType => "color";
 Color m_Color;
	public GaldaNix_Color()
	{
		m_Color = Color.white;
		Get = () => m_Color;
		Set = (value) =>
			{
				m_Color = value;
				OnValueChanged?.Invoke();

			};
	}
}
