/*
 * Shows a fixed button picture: Start uses the assigned MouseButtonGraphic, or the first one found
 * on this object or its children. It applies the three inspector states once, so later changes to
 * those fields are not reapplied.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class MouseButtonGraphicStatic : RectMonoBehaviour {
    [SerializeField]
    MouseButtonGraphic graphic;

    [SerializeField]
    MouseButtonState.MouseKeyState left;
    [SerializeField]
    MouseButtonState.MouseKeyState right;
    [SerializeField]
    MouseButtonState.MouseKeyState mid;

    protected override void Start() {
        if (graphic == null) {
            graphic = gameObject.GetComponentInChildren<MouseButtonGraphic>();
        }
        UpdateGraphicState();
    }
    void UpdateGraphicState() {
        if (graphic) {
            graphic.SetButtonState(MouseButton.LeftMouse, left);
            graphic.SetButtonState(MouseButton.MiddleMouse, mid);
            graphic.SetButtonState(MouseButton.RightMouse, right);
        }
    }
}
