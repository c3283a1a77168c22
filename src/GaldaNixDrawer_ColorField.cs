/*
 * A clickable color swatch that opens the shared color picker. While picking, it copies the
 * picker's color into the swatch and raises onColorChanged every frame. When the picker is hidden,
 * it raises onColorSubmit once and stops polling. SetValue only recolors the swatch and raises no
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GaldaNixDrawer_ColorField : GaldaNixDrawer_MAT_MODULE_FIELD, IPointerClickHandler
{
	[SerializeField] private Graphic targetGraphic;
	public UnityColorEvent onColorChanged = new UnityColorEvent();
	public UnityColorEvent onColorSubmit = new UnityColorEvent();
	private bool markAsColorPicking;

	private void Update()
	{
		if(markAsColorPicking)
		{
			var _c = Evravel.ColorPicker.Picker.GetColor(false);
			targetGraphic.color = _c;
			onColorChanged?.Invoke(targetGraphic.color);
			markAsColorPicking = Evravel.ColorPicker.Picker.gameObject.activeInHierarchy;
			if(!markAsColorPicking)
			{
				onColorSubmit?.Invoke(targetGraphic.color);
			}
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Evravel.ColorPicker.Picker.SetOn(targetGraphic.color);
		markAsColorPicking = true;
	}

	public void SetValue(Color color)
	{
		this.targetGraphic.color = color;
	}
}
