/*
 * Implements IViewControllerInput by forwarding each member unchanged to the static
 * UserInputUtility, so view tools read live user input through the interface and another input
 * source can be swapped in via a view target.
 */
using UnityEngine;

public class ViewControllerInputUserInputil : IViewControllerInput
{
    public bool Alt => UserInputUtility.Alt;

    public Vector2 MousePositionv2 => UserInputUtility.MousePositionv2;

    public Vector2 MouseSpeed => UserInputUtility.MouseSpeed;

    public bool Get(int mouse)
    {
        return UserInputUtility.Get(mouse);
    }

    public bool GetDown(KeyCode keycode)
    {
        return UserInputUtility.GetDown(keycode);
    }

    public bool GetDown(int mouse)
    {
        return UserInputUtility.GetDown(mouse);
    }

    public float GetMouseWheel()
    {
        return UserInputUtility.GetMouseWheel();
    }
}
