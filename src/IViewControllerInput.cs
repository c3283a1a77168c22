/*
 * Camera controllers read Alt, mouse position and speed, buttons, keys and the wheel here instead
 * of from global input.
 */
using UnityEngine;

/// <summary>
/// 相机操控读取的输入; 可以换成只在某个区域内有效的输入.
/// </summary>
public interface IViewControllerInput
{
    bool Alt { get; }

    Vector2 MousePositionv2 { get; }

    Vector2 MouseSpeed { get; }

    bool Get(int mouse);

    bool GetDown(KeyCode keycode);

    bool GetDown(int mouse);

    float GetMouseWheel();
}
