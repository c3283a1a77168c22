/*
 * Wraps Unity's legacy Input class in static members and adds state derived once per frame: mouse
 * movement since the last computed frame and left-button double-click detection. Run keys that
 * work on Time.frameCount. MouseSpeed, SingleClick and DoubleClick each call Run before reading,
 * so their order within a frame does not matter.
 */
using System;
using UnityEngine;

/// <summary>
/// 编辑器读鼠标和键盘的唯一入口: 按键状态, 单击/双击, 鼠标位置与每帧移动量, 滚轮.
/// 鼠标键用整数 (0 左键, 1 右键, 2 中键), 见 VFKeycode.
/// </summary>
public static class UserInputUtility
{
    /// <summary>
    /// 两次按下间隔不超过这个秒数算作双击.
    /// </summary>
    public const float DoubleClickInterval = 0.3f;

    private static readonly KeyCode[] s_AllKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

    /// <summary>
    /// -1 never equals Time.frameCount, so the first Run always computes.
    /// </summary>
    private static int m_frame = -1;
    private static Vector2 m_lastPosition;
    private static Vector2 m_mouseSpeed;
    /// <summary>
    /// Negative infinity means the first press can never count as a double click.
    /// </summary>
    private static float m_lastDownTime = float.NegativeInfinity;
    private static bool m_doubleClick;

    public static Vector3 MousePosition => Input.mousePosition;

    public static Vector2 MousePositionv2 => Input.mousePosition;

    /// <summary>
    /// 本帧鼠标相对上一帧移动了多少 (屏幕像素).
    /// </summary>
    public static Vector2 MouseSpeed { get { Run(); return m_mouseSpeed; } }

    /// <summary>
    /// 主相机从鼠标位置射出的射线.
    /// </summary>
    public static Ray mainCameraToScreenPointRay => Camera.main.ScreenPointToRay(Input.mousePosition);

    /// <summary>
    /// Only the left-hand modifier keys are checked.
    /// </summary>
    public static bool Alt => Input.GetKey(KeyCode.LeftAlt);

    public static bool Ctrl => Input.GetKey(KeyCode.LeftControl);

    public static bool Shift => Input.GetKey(KeyCode.LeftShift);

    public static bool Anykey => Input.anyKey;

    public static bool AnykeyDown => Array.Exists(s_AllKeys, Input.GetKeyDown);

    /// <summary>
    /// 左键本帧按下.
    /// </summary>
    public static bool Click => Input.GetMouseButtonDown(0);

    public static bool RightClick => Input.GetMouseButtonDown(1);

    /// <summary>
    /// 左键本帧按下, 且离上一次按下已超过双击间隔.
    /// </summary>
    public static bool SingleClick { get { Run(); return Click && !m_doubleClick; } }

    /// <summary>
    /// 左键本帧按下, 且离上一次按下不超过双击间隔.
    /// </summary>
    public static bool DoubleClick { get { Run(); return m_doubleClick; } }

    /// <summary>
    /// 更新本帧的鼠标移动量和双击判定. 每帧只算一次, 读 MouseSpeed/SingleClick/DoubleClick 时也会先调它.
    /// </summary>
    public static void Run()
    {
        if (m_frame == Time.frameCount)
            return;
        m_frame = Time.frameCount;
        Vector2 pos = Input.mousePosition;
        // On the first computed frame m_lastPosition is zero, so the speed equals the whole mouse
        // position.
        m_mouseSpeed = pos - m_lastPosition;
        m_lastPosition = pos;
        m_doubleClick = false;
        if (Input.GetMouseButtonDown(0))
        {
            float now = Time.unscaledTime;
            // Unscaled time keeps the interval in real seconds whatever timeScale is. For example,
            // presses at 1.00 and 1.25 are 0.25 apart, which is within 0.3, so they form a double
            // click.
            m_doubleClick = now - m_lastDownTime <= DoubleClickInterval;
            // 双击之后重新计时, 第三次按下不再算双击.
            m_lastDownTime = m_doubleClick ? float.NegativeInfinity : now;
        }
    }

    public static bool Get(int mouse) => Input.GetMouseButton(mouse);

    public static bool GetDown(int mouse) => Input.GetMouseButtonDown(mouse);

    public static bool GetUp(int mouse) => Input.GetMouseButtonUp(mouse);

    /// <summary>
    /// 左键本帧抬起.
    /// </summary>
    public static bool GetUp() => Input.GetMouseButtonUp(0);

    public static bool Get(KeyCode key) => Input.GetKey(key);

    public static bool GetDown(KeyCode key) => Input.GetKeyDown(key);

    public static bool GetUp(KeyCode key) => Input.GetKeyUp(key);

    /// <summary>
    /// 组合键是否全部按住. owner 是问的组件, 它没在工作 (停用或已销毁) 时不响应.
    /// </summary>
    public static bool GetKey(object owner, params KeyCode[] keys)
    {
        // A destroyed Behaviour equals null under Unity's overloaded ==, so it blocks too.
        // Non-Behaviour owners, null included, pass this check.
        if (owner is Behaviour behaviour && (behaviour == null || !behaviour.isActiveAndEnabled))
            return false;
        // An empty key list returns false, not TrueForAll's true.
        return keys.Length > 0 && Array.TrueForAll(keys, Input.GetKey);
    }

    public static float GetMouseWheel() => Input.GetAxis("Mouse ScrollWheel");

    /// <summary>
    /// 把场景视口里的屏幕坐标换算成整屏坐标: 视口矩形拉伸到整个屏幕时, 同一点落在哪里.
    /// </summary>
    public static Vector2 ViewPortPointToFullScreen(Vector3 point)
    {
        Vector2 pos = SceneMainRectToCamera.RectPosition;
        Vector2 size = SceneMainRectToCamera.RectSize;
        // A zero or negative size returns the point unchanged, which avoids dividing by zero.
        // Example: a rect at (100,50) of size (800,600) on a 1600x1200 screen maps (500,350) to
        // (800,600).
        if (size.x <= 0 || size.y <= 0)
            return point;
        return new Vector2((point.x - pos.x) / size.x * Screen.width,
                           (point.y - pos.y) / size.y * Screen.height);
    }
}
