
/// <summary>
/// 鼠标键的编号, 与 UserInputUtility.Get/GetDown/GetUp 的整数参数一致.
/// </summary>
public static class VFKeycode
{
    public const int MOUSE_LEFT_BUTTON = 0;
    public const int MOUSE_RIGHT_BUTTON = 1;
}
