/*
 * Passes dirtiness on to SceneMainRectToCamera as a resolution change. Only the last screen size
 * seen is kept, and Update compares against it every frame while listening is on.
 */
using UnityEngine;

/// <summary>
/// 场景视口的管理者: 窗口或面板布局变了时让 SceneMainRectToCamera 重新计算视图矩形.
/// 打开动态监听后, 每帧比较屏幕大小, 变了就标记为脏.
/// </summary>
public class SceneViewPortController : MonoBehaviour
{
    public static SceneViewPortController singleton { get; private set; }

    /// <summary>
    /// 场景视图矩形的像素宽度.
    /// </summary>
    public static float DisplayWidth => SceneMainRectToCamera.RectSize.x;

    public bool DynamicListening { get; private set; }

    private Vector2Int m_screen;

    private void Awake()
    {
        singleton = this;
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    public void EnableDynamicListen()
    {
        DynamicListening = true;
        // Enabling marks dirty at once and records the current size as the baseline.
        SetDirty();
    }

    public void DisableDynamicListen()
    {
        DynamicListening = false;
    }

    /// <summary>
    /// 视口需要按当前分辨率和边距重新计算.
    /// </summary>
    public void SetDirty()
    {
        // The size is recorded first, so Update does not fire again for the same size.
        m_screen = new Vector2Int(Screen.width, Screen.height);
        SceneMainRectToCamera.MarkAsResolutionChanged();
    }

    private void Update()
    {
        if (DynamicListening && (Screen.width != m_screen.x || Screen.height != m_screen.y))
            SetDirty();
    }
}
