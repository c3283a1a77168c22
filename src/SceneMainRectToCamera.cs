/*
 * Computes the main scene view rectangle as the screen minus the singleton's Padding. The result
 * is cached in static fields and recomputed lazily when it is marked dirty or the screen size
 * changes. Static getters read the cache. Update recomputes and, if a resolution change was
 * marked, fires OnResolutionChanged with the raw screen size. Awake registers the singleton and
 * marks a change, so listeners hear from the first Update.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 场景主视图在屏幕上的矩形：屏幕去掉四周面板占用的 Padding。主相机按它设置视口，
/// 分辨率或 Padding 改变后通知监听者（参数为屏幕宽和高）。
/// </summary>
public class SceneMainRectToCamera : MonoBehaviour
{
    public static SceneMainRectToCamera Singleton { get; private set; }

    public UnityEvent<int, int> OnResolutionChanged = new UnityEvent<int, int>();

    [SerializeField]
    RectOffset padding = new RectOffset();
    public RectOffset Padding => padding;

    /// <summary>
    /// Consumed once by Update, so several marks in one frame produce a single event.
    /// </summary>
    static bool resolutionChanged;
    static bool rectDirty = true;
    /// <summary>
    /// Zero means not set, and ScreenSize then falls back to the screen size.
    /// </summary>
    static Vector2Int renderSize;
    static Vector2 rectPosition;
    static Vector2 rectSize;
    /// <summary>
    /// Screen size at the last recompute, compared against the current size to detect a resize.
    /// </summary>
    static Vector2Int screen;

    /// <summary>
    /// 视图矩形左下角的屏幕像素位置。
    /// </summary>
    public static Vector2 RectPosition
    {
        get
        {
            RecomputeIfNeeded();
            return rectPosition;
        }
    }

    /// <summary>
    /// 视图矩形的像素大小。
    /// </summary>
    public static Vector2 RectSize
    {
        get
        {
            RecomputeIfNeeded();
            return rectSize;
        }
    }

    /// <summary>
    /// 场景渲染的画面大小：SetRenderSize 设置过就是它，否则是屏幕大小。
    /// </summary>
    public static Vector2 ScreenSize => renderSize.x > 0 && renderSize.y > 0 ? (Vector2)renderSize : new Vector2(Screen.width, Screen.height);

    /// <summary>
    /// 鼠标是否在视图矩形内。
    /// </summary>
    public static bool PointerInScreenRect
    {
        get
        {
            Vector2 p = Input.mousePosition;
            var pos = RectPosition;
            var size = RectSize;
            // The bounds are inclusive on every side.
            return p.x >= pos.x && p.y >= pos.y && p.x <= pos.x + size.x && p.y <= pos.y + size.y;
        }
    }

    /// <summary>
    /// 下一帧重新计算矩形并通知分辨率改变。
    /// </summary>
    public static void MarkAsResolutionChanged()
    {
        resolutionChanged = true;
        rectDirty = true;
    }

    public static void MarkNeedsToRedrawRect()
    {
        rectDirty = true;
    }

    public static void SetRenderSize(int width, int height)
    {
        renderSize = new Vector2Int(width, height);
        rectDirty = true;
    }

    /// <summary>
    /// 四周面板的大小改变时调用，视图矩形随之改变。
    /// </summary>
    public void UpdatePadding(RectOffset offset)
    {
        padding = offset;
        MarkAsResolutionChanged();
    }

    static void RecomputeIfNeeded()
    {
        // 屏幕大小变了也要重算，窗口被拖动改变大小时不一定有人标记。
        if (!rectDirty && screen.x == Screen.width && screen.y == Screen.height)
        {
            return;
        }
        screen = new Vector2Int(Screen.width, Screen.height);
        // Without a singleton the padding is zero and the rectangle covers the whole screen.
        var pad = Singleton ? Singleton.padding : new RectOffset();
        rectPosition = new Vector2(pad.left, pad.bottom);
        // Clamped at 0. For example, a screen 1920 wide with left 300 and right 400 gives 1220,
        // and padding larger than the screen gives 0.
        rectSize = new Vector2(Mathf.Max(0, screen.x - pad.left - pad.right), Mathf.Max(0, screen.y - pad.top - pad.bottom));
        rectDirty = false;
    }

    void Awake()
    {
        Singleton = this;
        MarkAsResolutionChanged();
    }

    void Update()
    {
        RecomputeIfNeeded();
        if (resolutionChanged)
        {
            resolutionChanged = false;
            OnResolutionChanged.Invoke(Screen.width, Screen.height);
        }
    }

    void OnDestroy()
    {
        if (Singleton == this)
        {
            Singleton = null;
            // Marking dirty makes the next read fall back to zero padding.
            rectDirty = true;
        }
    }
}
