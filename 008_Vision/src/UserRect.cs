using System;
using UnityEngine;

/// <summary>
/// 界面上的一块区域. MouseOn: 鼠标是否在区域上, 默认按鼠标位置是否落在自身矩形内判断;
/// 子类可以给 _mouseOn 换一种判断.
/// </summary>
public class UserRect : MonoBehaviour
{
    protected Func<bool> _mouseOn;

    public bool MouseOn => _mouseOn != null && _mouseOn();

    protected virtual void Awake()
    {
        _mouseOn = MouseInRect;
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    private bool MouseInRect()
    {
        var rect = transform as RectTransform;
        if (!rect || !gameObject.activeInHierarchy) return false;
        var canvas = GetComponentInParent<Canvas>();
        Camera cam = canvas && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
        return RectTransformUtility.RectangleContainsScreenPoint(rect, Input.mousePosition, cam);
    }
}
