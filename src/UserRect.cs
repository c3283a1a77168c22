/*
 * Decides whether the mouse is over a UI element through a replaceable predicate. Awake sets that
 * predicate to a rectangle hit test, and MouseOn is false until a predicate is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 界面上的一块区域. MouseOn: 鼠标是否在区域上, 默认按鼠标位置是否落在自身矩形内判断;
/// 子类可以给 _mouseOn 换一种判断.
/// </summary>
public class UserRect : UIBehaviour
{
    protected Func<bool> _mouseOn;

    protected RectTransform rect => transform as RectTransform;

    public bool MouseOn => _mouseOn != null && _mouseOn();

    protected override void Awake()
    {
        _mouseOn = MouseInRect;
    }

    private bool MouseInRect()
    {
        var r = rect;
        if (!r || !gameObject.activeInHierarchy) return false;
        var canvas = GetComponentInParent<Canvas>();
        // Overlay canvases pass a null camera to RectangleContainsScreenPoint; other render modes
        // pass the canvas's worldCamera.
        Camera cam = canvas && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
        return RectTransformUtility.RectangleContainsScreenPoint(r, Input.mousePosition, cam);
    }
}
