/*
 * Mirrors a track's Interactable flag in an optional toggle at start, then writes each later
 * toggle change back to the track.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimelineInteractableControllerToggle : TimelineInteractableController
{
	[SerializeField]
	Toggle toggle;
	protected override void Start()
	{
		base.Start();
		if(toggle)
		{
			toggle.isOn = timeline.Interactable;
			toggle.onValueChanged.AddListener(toggleValueChanged);
		}
	}

	private void toggleValueChanged(bool arg0)
	{
		timeline.Interactable = arg0;
	}
}
