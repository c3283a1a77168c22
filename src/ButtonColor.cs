/*
 * Tints the MaskableGraphic on the same GameObject to match the button state passed to Handler.
 * Each of the five known states maps to one color of a serialized ColorBlock.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(MaskableGraphic))]
public class ButtonColor : IButtonStateHandle
{	
	/// <summary>
	/// The defaults give a darker grey for normal than for highlighted, full white for selected and
	/// pressed, and a half-transparent grey for disabled.
	/// </summary>
	[SerializeField]private ColorBlock color = new ColorBlock {normalColor=new Color32(189,189,189,255),highlightedColor=new Color32(225,225,225,255),selectedColor=new Color32(255,255,255,255),pressedColor=new Color32(255, 255, 255, 255),disabledColor=new Color(200 / 255f, 200 / 255f, 200 / 255f, 0.5f) };

	private MaskableGraphic graphic;

	public Color NormalColor { get => color.normalColor; set => color.normalColor=value; }
	public override void Handler(ButtonStates states)
	{
		// The graphic is fetched on the first call and cached, so Handler can run before any other
		// setup on this component.
		if (!graphic) graphic = GetComponent<MaskableGraphic>();

		switch (states) {
			case ButtonStates.Normal: graphic.color = color.normalColor; break;
			case ButtonStates.HightLighted: graphic.color = color.highlightedColor; break;
			case ButtonStates.Pressed: graphic.color = color.pressedColor; break;
			case ButtonStates.selected: graphic.color = color.selectedColor; ; break;
			case ButtonStates.Disabled: graphic.color = color.disabledColor; break;
			default:
				// A state with no case only logs a warning with the object's name, and the color
				// stays unchanged.
				Debug.LogWarning(states + " Has error on:" + name); break;
		}
	}	
}
