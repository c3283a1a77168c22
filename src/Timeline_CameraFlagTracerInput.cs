/*
 * Input adapter for the view controller that passes mouse and key queries to UserInputUtility only
 * while the pointer stays over the main graphic; otherwise buttons read false and the wheel reads
 * 0. Alt, mouse position and mouse speed are passed through unconditionally.
 */
using UnityEngine;

public class Timeline_CameraFlagTracerInput : IViewControllerInput
{
    DragableGraphic frame;
    DragableGraphic main;
    public Timeline_CameraFlagTracerInput(DragableGraphic aa, DragableGraphic bb)
    {
        this.frame = aa;
        this.main = bb;
    }

    public bool Alt { get { return UserInputUtility.Alt; } }
    public Vector2 MousePositionv2 { get { return UserInputUtility.MousePositionv2; } }
    public Vector2 MouseSpeed { get { return UserInputUtility.MouseSpeed; } }

    public bool Get(int mouse)
    {
        // Unity's bool test on main also blocks input when the graphic has been destroyed.
        return main && main.pointerStay && UserInputUtility.Get(mouse);
    }

    public bool GetDown(KeyCode keycode)
    {
        return main && main.pointerStay && UserInputUtility.GetDown(keycode);
    }

    public bool GetDown(int mouse)
    {
        return main && main.pointerStay && UserInputUtility.GetDown(mouse);
    }

    public float GetMouseWheel()
    {
        if (main && main.pointerStay)
            return UserInputUtility.GetMouseWheel();
        return 0;
    }
}
