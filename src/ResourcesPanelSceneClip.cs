/*
 * A scene entry with a preview image and a file name, whose apply button deploys the scene and
 * marks the entry as selected through a toggle shared with its siblings. The toggle is not
 * interactive, so only the apply button turns it on, and its value drives whether the outline is
 * visible. Hovering shows a mask and, on the selected entry, fades the outline out until the
 * pointer leaves. SetSceneContent must run before any hover or apply, because toggle is assigned
 * only there.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResourcesPanelSceneClip : MonoBehaviour, IRecyclable, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	RawImage PreviewImage;

	[SerializeField]
	Text fieldText;
	[SerializeField]
	GameObject mask;
	[SerializeField]
	Graphic outlineImage;
	[SerializeField]
	Button applyButton;
	public  void OnPointerExit(PointerEventData eventData)
	{
		mask.SetActive(false);
		if (toggle.isOn)
		{
			outlineImage.CrossFadeAlpha(1, 0, true);
		}
	}
	public  void OnPointerEnter(PointerEventData eventData)
	{
		mask.SetActive(true);
		if(toggle.isOn)
		{
			outlineImage.CrossFadeAlpha(0, 0, true);
		}
	}
	System.Action onClick;
	Func<bool> checkIfThisActiveScene;
	private Toggle toggle;
	void Start()
	{ 
		applyButton.onClick.AddListener(ApplyDetails);
		outlineImage.gameObject.SetActive(false);
	}

	void ApplyDetails()
	{
		onClick?.Invoke();
		this.toggle.isOn=true;
	}

	public void Prepare()
	{
		gameObject.SetActive(true);
	}

	public void Recycle()
	{
		gameObject.SetActive(false);
	}

	internal void SetSceneContent(ResourceContentScene scen)
	{
		this.fieldText.text =System.IO.Path.GetFileNameWithoutExtension( scen.FileName);
		scen.TryGetTexture(this.PreviewImage);

		onClick = scen.DeployScene;
		var sel = transform.parent;
		var group = VisionHelper.RawComponent<ToggleGroup>(sel);
		// Switch-off is allowed so that every entry can start in the off state, as each one is
		// reset with isOn false below.
		group.allowSwitchOff = true;
		toggle = VisionHelper.RawComponent<Toggle>(transform);
		toggle.transition = Selectable.Transition.None;
		toggle.interactable = false;
		toggle.group = group;
		toggle.onValueChanged.RemoveAllListeners();
		 
			toggle.onValueChanged.AddListener( (v) =>
		{
			   outlineImage.gameObject.SetActive(v);
		});
		toggle.isOn = false;
	}
}
