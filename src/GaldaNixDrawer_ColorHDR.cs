/*
 * Displays an HDR color block whose color is read and written through getter and setter delegates
 * from SetColorRef. SetColorRef must be called before Color, UpdateDisplay or a block change is
 * used. Block changes go straight to the setter. UpdateDisplay splits the current color into a
 * base color and an intensity for the block.
 */
using System;
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class GaldaNixDrawer_ColorHDR :MonoBehaviour,IPointerClickHandler
{
	[SerializeField] private HDRColorBlock block;
	[SerializeField] private Text titleText;
	public Color Color
	{
		get
		{
			return getter();
		}
		set
		{
			setter(value);
		}
	}
	Func<Color> getter;
	Action<Color> setter;

	private void Start() {
		block.onColorChanged.AddListener(blockColorChanged);
	}

	private void blockColorChanged(Color arg0) {
		Color = arg0;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	private void colorPickerHDRPickFinished(Color c , float intensity)
	{
		Action<Color, float> onFinished = colorPickerHDRPickFinished;
		Editor.PickColorHDR(block.HDRBase,block.Intensity,onFinished);
	}

	internal void SetColorRef(Func<Color> get, Action<Color> set) {
		getter = get;
		setter = set;
	}

	internal void UpdateDisplay() {
		block.HDRBase = MonoHelper.HDR(Color, out var initialIntensity);
		block.Intensity = initialIntensity;
	}
}
