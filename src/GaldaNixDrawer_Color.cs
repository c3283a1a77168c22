/*
 * Draws a color property as a swatch button, a hex text field and an alpha field, and keeps them
 * in step with the property. Typed hex is filtered and parsed into a color. Clicking the swatch
 * opens the shared color picker, which Update polls each frame until the picker is hidden.
 * SetColor writes RGB back only once SetProperty has set allowCallback at its end, so the first
 * display does not write the property.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_Color : TalbevikCor.PropertyDrawer<GaldaNix_Color>
{
	[SerializeField] private GaldaNixDrawer_NumberField alpha;
	[SerializeField] private Button pickColor;
	[SerializeField] private Graphic pickerOutlineObj;
	[SerializeField] private InputField hexString;
	private string pattern => @"[^0123456789abcdefABCDEF]";
	private bool m_isPicking;
	/// <summary>
	/// Raised while code itself writes hexString.text, so ValidateHexString does not reparse text
	/// that did not come from typing.
	/// </summary>
	private bool m_ignore_inputValidate;
	private bool allowCallback;
	public Color Color
	{
		get => base.reference.Value;
		set => base.reference.Value = value;
	}
	private void Start()
	{
		pickColor.onClick.AddListener(PickColorForThis);
		hexString.onValueChanged.AddListener(ValidateHexString);
		hexString.onEndEdit.AddListener(SubmitHexColorString);
		alpha.OnValueChanged.AddListener(AlphaValueChanged);

		if(base.reference==null)
		{
			throw new Exception("this reference color property is null can not draw into property window");
		}
	}

	private void AlphaValueChanged(float arg0)
	{
		var _color = this.Color;
		// The field shows alpha as 0–100 while the color stores 0–1, so 50 becomes 0.5.
		_color.a = arg0/100f;
		Color = _color ;
	}
	private void Update()
	{
		if(m_isPicking)
		{
			if (Evravel.ColorPicker.Picker.gameObject.activeInHierarchy)
			{
				var newPickColor = Evravel.ColorPicker.Picker.GetColor(true);
				if(Color != newPickColor)
				{
					UpdateColorFromColorPicker(newPickColor);
				}
			}
			else
			{
				// The picker has been hidden, so polling stops and the final color is assigned to
				// the property once more.
				m_isPicking = false;
				OnCloseColorPicker();
			}
		}
	}

	private void UpdateColorFromColorPicker(Color color)
	{
		
		Color = color;
		SetColor(Color);
		m_ignore_inputValidate = true;
		hexString.text = Evravel.ColorPicker.Picker.GetColorString();
		alpha.Value = Color.a*100f;
		m_ignore_inputValidate = false;
	}

	private void OnCloseColorPicker()
	{
		reference.Value = Color;
	}

	private void PickColorForThis()
	{
		m_isPicking = true;
		Evravel.ColorPicker.Picker.SetOn(Color);
		Vector2 localPos = UnityEngine.RectTransformUtility.WorldToScreenPoint(GetComponentInParent<Canvas>().worldCamera , pickColor.transform.position);
		Evravel.ColorPicker.Picker.ApplyTargetPosition(localPos-new Vector2(20,-60));
	}

	private void ValidateHexString(string arg0)
	{
		if(m_ignore_inputValidate)return;

		arg0 = arg0.ToUpper();
		// Input is uppercased, stripped of non-hex characters, given one leading # and cut to
		// seven characters, so 'ab-c12f9' becomes '#ABC12F'.
		string text = "#" + Regex.Replace(arg0, pattern, string.Empty);
		if(text.Length>7)text = text.Substring(0,7);
		hexString.text = text;
		hexString.MoveTextEnd(false);
		Color newColor = GetColorByHexString(text);
		SetColor(newColor);
		
	}

	private Color GetColorByHexString(string arg0)
	{
		string temp = arg0;
		// A single character is either a bare # (white) or one digit repeated six times, so 'A'
		// gives 'AAAAAA'.
		if(arg0.Length==1 )
		{
			if(arg0 == "#")
			{
				return Color.white;
			}
			else
			{
				arg0 = arg0+arg0+arg0;
				temp = arg0+arg0;
			}
		}
		else
		{
			if(temp.StartsWith("#"))
			{
				temp = temp.Substring(1,temp.Length-1);
			}
			if(temp.Length>6)temp = temp.Substring(0,6);
			// Short input is padded to six digits: 'ABC' doubles each digit to 'AABBCC', while 2,
			// 4 or 5 digits are right-filled with zeros, so '1F' becomes '1F0000'.
			switch(temp.Length)
			{
				case 6:
				break;
				case 5:
				temp += "0";
				break;
				case 4:
				temp += "00";
				break;
				case 3:
					temp = temp.Insert(2,temp[2].ToString());
					temp = temp.Insert(1,temp[1].ToString());
					temp = temp.Insert(0,temp[0].ToString());
				break;
				case 2:
					temp+="0000";
				break;
				case 1:
					temp = temp+temp+temp;
					temp+=temp;
				break;
				default:
				throw new Exception("unable handle text "+hexString.text);
			}
		}

		string red = temp.Substring(0,2);
        string green = temp.Substring(2,2);
        string blue = temp.Substring(4,2);
        
		// Each pair is read as base 16 and scaled to 0–1, so 'FF' gives 1 and '80' gives about
		// 0.502.
		float valR = Convert.ToInt32(red,16)/255f;
		float valG = Convert.ToInt32(green,16)/255f;
		float valB = Convert.ToInt32(blue,16)/255f;
        return new Color(valR,valG,valB);
	}

	private void SubmitHexColorString(string arg0)
	{
		if(string.IsNullOrEmpty(arg0))
		{
			arg0 = "#FFFFFF";
		}
		
		Color newColor = GetColorByHexString(arg0);
		SetColor(newColor);
		
	}

	private void SetColor(Color baseColor,bool updateValue = true)
	{
		this.pickColor.targetGraphic.color = baseColor;
		Color.RGBToHSV(baseColor, out _, out float s, out float b);
		// Near-white colors (saturation below 0.1, brightness above 0.9) turn the outline graphic
		// on; (0.95, 0.95, 0.95) has saturation 0 and brightness 0.95, so it qualifies.
		bool isWhite = s < 0.1 && b > 0.9;
		this.pickerOutlineObj.gameObject.SetActive(isWhite);
		if(updateValue&&allowCallback)base.reference.Value = new Color(baseColor.r, baseColor.g, baseColor.b, Color.a);
	}

	public override void Refresh()
	{
		UpdateDetails(false);
	}

	public override void SetProperty(GaldaNix_Color property)
	{
		base.reference = property;

		this.FieldText.text = reference.FieldName;
		UpdateDetails();

		allowCallback = true;
	}

	private void UpdateDetails(bool updateValue = true)
	{
		SetColor(Color,updateValue);
		hexString.text = Evravel.ColorPicker.GetColorHexString(Color);
		alpha.Value = Color.a*100f;
	}
}
