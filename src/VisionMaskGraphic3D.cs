/*
 * Counterpart surface for the 3D area. It only keeps static press and hover flags and exposes its
 * GameObject through Singleton, which Start sets and OnDestroy clears. No click or selection
 * handling happens here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///此类用于编辑器的UI面上，占据一大片区域。用于实现一些交互操作
/// </summary>
public class VisionMaskGraphic3D : MonoBehaviour, IPointerDownHandler,
    IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    internal static GameObject Singleton;
    public static bool pointerDownIN = false;
    public static bool pointerStay = false;
    private void Start()
    {
        Singleton = this.gameObject;
    }
    private void OnDestroy()
    {
        Singleton = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDownIN = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDownIN = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
    }
}
