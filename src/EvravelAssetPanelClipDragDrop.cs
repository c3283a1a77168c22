/*
 * Maps Unity's begin-drag, drag and end-drag callbacks onto three parameterless events. onDrop
 * fires at the end of every drag, wherever the pointer is released.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("Evravel/_Hide/鼠标拖动模块")]
internal class EvravelAssetPanelClipDragDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[HideInInspector]public UnityEvent onBeginDrag = new UnityEvent();
	[HideInInspector]public UnityEvent onDraging = new UnityEvent();
	[HideInInspector]public UnityEvent onDrop = new UnityEvent();
	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		onBeginDrag.Invoke();
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		onDraging.Invoke();
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		onDrop.Invoke();
	}


}
