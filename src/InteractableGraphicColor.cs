/*
 * Serializable pair of colors for a graphic's interactable and disabled looks, with a
 * blue-and-grey default.
 */
using UnityEngine;

[System.Serializable]
public struct InteractableGraphicColor
{
	public Color Normal;
	public Color Disabled;

	public static InteractableGraphicColor GetDefault()
	{
		return new InteractableGraphicColor()
		{
			Normal = new Color(0.0f, 0.4809f, 0.98f),
			Disabled = Color.grey
		};
	}
}
