/*
 * Turns a pointer click on this object into a parameterless UnityEvent, which the clip listens to.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[AddComponentMenu("Evravel/_Hide/鼠标点击模块")]
internal class EvravelAssetPanelClipClick : MonoBehaviour, IPointerClickHandler
{
	public UnityEvent onPointerClicked = new UnityEvent();

	public void OnPointerClick(PointerEventData eventData)
	{
		onPointerClicked?.Invoke();

	}


}
