/*
 * Edits the look of a TextMeshPro text. A font button shows a sample and opens the font popup, and
 * face, outline, shadow and glow modules are bound to the text's font material. Which modules
 * appear depends on the material's shader keywords and shader name. A module size change sets a
 * flag, and Update then recomputes the panel height once and relays out the parent. The popup
 * reports a choice through onValueChanged, which applies the preset, closes the popup and rebinds
 * the material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using TMPro;
using TalbevikCor.Unity.Common;
using System.Linq;
public class GaldaNixDrawer_TextDetail : TalbevikCor.PropertyDrawer<GaldaNix_TextDetail>
{
	[SerializeField] Button font;
	[Header("Material Modules")]
	[SerializeField] MaterialSDF_FaceModule Face;
	[SerializeField] MaterialSDF_OutlineModule Outline;
	[SerializeField] MaterialSDF_ShadowModule Shadow;
	[SerializeField] MaterialSDF_GlowModule Glow;
	TMP_Text sampleComponent;

	GaldaNix_TextDetail txt=> base.reference;
	const string FEATURE_OUTLINE = "OUTLINE_ON";
	const string FEATURE_SHADOW = "UNDERLAY_ON";
	const string FEATURE_GLOW = "GLOW_ON";

	const string SDF_MOBILE = "TextMeshPro/Mobile/Distance Field";
	const string SDF		= "TextMeshPro/Distance Field";

	private void Start()
	{
		RegisterEvent();
	}

	private void RegisterEvent()
	{
		font.onClick.AddListener(OpenFontPop);
		// Includes inactive children, so the sample text is found even while hidden.
		sampleComponent = font.GetComponentInChildren<TMP_Text>(true);
		sampleComponent.font = base.reference?.component?.txtComponent.font;
		Face.RectSizeChanged.AddListener(MarkAsPanelSizeChange);
		Outline.RectSizeChanged.AddListener(MarkAsPanelSizeChange);
		Shadow.RectSizeChanged.AddListener(MarkAsPanelSizeChange);
		Glow.RectSizeChanged.AddListener(MarkAsPanelSizeChange);
		Face.onValueChanged.AddListener(faceFieldModuleValueChanged);
		Outline.onValueChanged.AddListener(outlineModuleValueChanged);
	}

	private void Update()
	{
		// Several size events in one frame set the same flag, so the height is recomputed only
		// once.
		if(panelSizeChanged)
		{
			ReCalculateRectSize();
		}
	}

	bool panelSizeChanged;
	private void ReCalculateRectSize()
	{
		var rect = (transform as RectTransform);
		var rectSize = rect.sizeDelta;
		// Height is a base of 105 plus each visible module's height and 10 of spacing; face 80 and
		// outline 60 give 105 + 90 + 70 = 265.
		rectSize.y = 105;
		if(Face.gameObject.activeInHierarchy)
		{
			rectSize.y+=Face.Height+10;
		}
		if(Outline.gameObject.activeInHierarchy)
		{
			rectSize.y+=Outline.Height+10;
		}
		if(Shadow.gameObject.activeInHierarchy)
		{
			rectSize.y+=Shadow.Height+10;
		}
		if(Glow.gameObject.activeInHierarchy)
		{
			rectSize.y+=Glow.Height+10;
		}
		rect.sizeDelta = rectSize;

		// Makes the parent layout group place its children again now, so the new height takes
		// effect.
		transform.parent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
		panelSizeChanged = false;
	}

	private void MarkAsPanelSizeChange(float v)
	{
		panelSizeChanged = true;
	}

	private void OpenFontPop()
	{
		GaldaNixDrawerPopupManager.FontPop?.SetOn();
		GaldaNixDrawerPopupManager.FontPop?.SetSource(this);
	}

	public override void SetProperty(GaldaNix_TextDetail property)
	{
		reference = property;
		var mat = reference.component.txtComponent.font.material;
		AsignMaterial();
	}

	internal void onValueChanged(PropertyPop_TextStyleSelectionsClip target)
	{
		reference.component.SetPreset(target.Reference);
		reference.component.Refresh();
		GaldaNixDrawerPopupManager.FontPop?.SetOff();
		AsignMaterial();
	}

	private void AsignMaterial()
	{
		TalbevikDebug.LogEditor("AsignMaterial 0" , TalbevikDebugLogType.Normal_5);
		
		// sampleComponent is assigned only in Start, so it can still be null when SetProperty runs
		// first.
		if(sampleComponent)
		{
			sampleComponent.font = reference.component.txtComponent.font;
			sampleComponent.color = reference.component.txtComponent.color;
		}
		// fontMaterial is the text's own material instance, so module edits reach this text rather
		// than the shared font asset.
		var mat = this.reference?.component?.txtComponent?.fontMaterial;
		var keywords = new List<string>(mat.shaderKeywords);
		var shaderName = mat.shader.name;

		Face.SetTargetMaterial(mat);
		// Outline shows when OUTLINE_ON is set or the shader name is exactly the desktop Distance
		// Field shader; the mobile shader name does not count.
		if(keywords.Contains(FEATURE_OUTLINE)||string.Equals(shaderName,SDF))
		{
			Outline.gameObject.SetActive(true);
			Outline.SetTargetMaterial(mat);
		}
		else
		{
			Outline.gameObject.SetActive(false);
		}

		if(keywords.Contains(FEATURE_SHADOW))
		{
			Shadow.gameObject.SetActive(true);
			Shadow.SetTargetMaterial(mat);
		}
		else
		{
			Shadow.gameObject.SetActive(false);
		}

		if(keywords.Contains(FEATURE_GLOW))
		{
			Glow.gameObject.SetActive(true);
			Glow.SetTargetMaterial(mat);
		}
		else
		{
			Glow.gameObject.SetActive(false);
		}

		TalbevikDebug.LogEditor("AsignMaterial 1" , TalbevikDebugLogType.Normal_5);
	}

	private void faceFieldModuleValueChanged()
	{
		sampleComponent.font = reference?.component?.txtComponent.font;
	}

	private void outlineModuleValueChanged()
	{
		sampleComponent.font = reference?.component?.txtComponent.font;
	}
}
