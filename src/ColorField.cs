/*
 * A 2D picker area. A left-button drag that starts over the area moves a pointer, which is clamped
 * inside the rect every frame. The pointer's normalised position, 0 to 1 on each axis, is reported
 * through OnColorPositionChanged whenever it changes.
 */
using System;
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;
public class ColorField : UserRect
{
    Vector2 MouseP
    {
        get
        {
            return UserInputUtility.MousePosition;
        }
    }

    Vector2 MyPoistion
    {
        get
        {
            return transform.position;
        }
    }
    Vector2 Size
    {
        get
        {
            return rect.sizeDelta;
        }
    }

    [SerializeField]
    private Image colorPointer;
    [SerializeField]
    private Image baseColorImage;

    public Vector2 ColorPosition
    {
        get
        {
            // Assumes the pointer sits relative to the centre. For example, size 200x100 and
            // anchored (50, -25) give (0.75, 0.25). A zero size yields NaN.
            var value = (colorPointer.rectTransform.anchoredPosition + Size / 2) / Size;
            if (float.IsNaN(value.x) || float.IsNaN(value.y))
            {
                print(value);
            }
            return value;
        }
        set
        {
            colorPointer.rectTransform.anchoredPosition = value * Size - Size / 2;
        }
    }
    internal Action<Vector2> OnColorPositionChanged;
    /// <summary>
    /// Only drags that began over the area move the pointer; releasing the button anywhere ends the
    /// drag.
    /// </summary>
    bool downinArea;
    public void SetBaseColor(Color color)
    {
        // Alpha is forced to 1 so the base swatch is opaque.
        color.a = 1;
        baseColorImage.color = color;
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && MouseOn)
        {
            downinArea = true;
        }
        if (Input.GetMouseButton(0) && downinArea)
        {
            // The pointer is placed at the mouse's offset from this object's position.
            colorPointer.rectTransform.anchoredPosition = MouseP - MyPoistion;
        }
        if (Input.GetMouseButtonUp(0))
        {
            downinArea = false;
        }
        // Clamping runs every frame, with or without input.
        colorPointer.rectTransform.anchoredPosition = Clamp(colorPointer.rectTransform.anchoredPosition);
        // tmp starts at zero, so the first frame fires the event only if the position is non-zero.
        if (tmp != ColorPosition)
        {
            tmp = ColorPosition;
            OnColorPositionChanged?.Invoke(tmp);
        }
    }
    Vector2 tmp;
    Vector2 Clamp(Vector2 anchoredPosition)
    {
        anchoredPosition.y = Mathf.Clamp(anchoredPosition.y, -Size.y / 2, Size.y / 2);
        anchoredPosition.x = Mathf.Clamp(anchoredPosition.x, -Size.x / 2, Size.x / 2);
        return anchoredPosition;
    }
}
