using UnityEngine;

/// <summary>
/// 测试舞台的按键: E 退出, L 后退, R 前进, 任意键.
/// </summary>
public static class GradientColorFieldWithAnimation
{
    /// <summary>
    /// 有任意键按着.
    /// </summary>
    public static bool GetAny()
    {
        return Input.anyKey;
    }

    public static bool GetE()
    {
        return Input.GetKeyDown(KeyCode.E);
    }

    public static bool GetL()
    {
        return Input.GetKeyDown(KeyCode.L);
    }

    public static bool GetR()
    {
        return Input.GetKeyDown(KeyCode.R);
    }
}
