/*
 * Tints the first Graphic found on this object or its children while the pointer is over it, and
 * raises a bool event on enter (true) and exit (false).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[AddComponentMenu("Evravel/_Hide/鼠标悬停感应模块")]
internal class EvravelAssetPanelClipHovered : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[HideInInspector] public UnityBoolEvent onHoveredStateChanged = new UnityBoolEvent();

	/// <summary>
	/// Transparent white, so the highlight graphic is invisible when not hovered.
	/// </summary>
	internal Color normalColor = new Color(1, 1, 1, 0);

	internal Color hoveredColor = new Color(0.2509804f,
			0.45490196f,
			0.9607843f,
			1);

	protected Graphic mainGraphic;
	// Start is called before the first frame update
	void Start()
	{
		mainGraphic = GetComponentInChildren<Graphic>();
		mainGraphic.color = normalColor;
	}


	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		mainGraphic.color = hoveredColor;

		onHoveredStateChanged?.Invoke(true);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		mainGraphic.color = normalColor;
		onHoveredStateChanged?.Invoke(false);
	}


}
