/*
 * Routes a state for one mouse button to the matching serialized MouseButtonState, using the
 * UnityEngine.UIElements MouseButton enum; values other than left, right and middle are ignored.
 * Each target is called without a null check, so all three must be assigned.
 */
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// 绑定到 操作器界面上 绘制鼠标在播放中的动作
/// </summary>
public class MouseButtonGraphic : RectMonoBehaviour {
    [SerializeField]
    private MouseButtonState Left;

    [SerializeField]
    private MouseButtonState Mid;

    [SerializeField]
    private MouseButtonState Right;

    public void SetButtonState(MouseButton button,MouseButtonState.MouseKeyState state) {
        switch (button) {
            case MouseButton.LeftMouse:
                Left.SetButtonState(state);
                break;
            case MouseButton.RightMouse:
                Right.SetButtonState(state);
                break;
            case MouseButton.MiddleMouse:
                Mid.SetButtonState(state);
                break;
            default:
                break;
        }
    }
}
