/*
 * Drives the system cursor and an animated canvas cursor from two static stacks: style drivers
 * choose a CursorType and state drivers choose a CursorState, and the top of each stack wins. Each
 * Update first pops style drivers that report InControl false. It then either hides the cursor for
 * Wait or applies the matching CursorItem through Cursor.SetCursor, feeds the state into the
 * animator's SerializeIndex float, and moves the canvas cursor to the mouse. Default drivers at
 * the bottom of both stacks report Normal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CustomCursor : MonoBehaviour, ICursorDriver
{
    /// <summary>
    /// 样式 store
    /// </summary>
    [SerializeField]
    private CursorItem[] Styles;
    /// <summary>
    /// 系统鼠标经常在游戏场景丢失，一种可选的解决图层丢失的键位是，通过 canvas 图层叠加自定义鼠标在游戏之上，
    /// 当然这种情况可以选择直接调用本包装类进行不使用系统级鼠标对游戏影响。
    /// </summary>
    [SerializeField]
    private Animator cursorAnimator;
    private readonly string parameterName = "SerializeIndex";

    /// <summary>
    /// Reset fills slot i + 1 for enum values -1 through 16, so the indexer adds one. Type -1 reads
    /// Styles[0], and a type beyond the array length throws IndexOutOfRangeException.
    /// </summary>
    CursorItem this[CursorType type]
    {
        get
        {
            return Styles[(int)type + 1];
        }
    }

    #region 驱动模型
    /// <summary>
    /// 鼠标样式驱动
    /// </summary>
    private static Stack<ICursorDriver> CursorDriverStack = new Stack<ICursorDriver>
                                                           (new defaultCursorDriver[]
                                                          {
                                                          new defaultCursorDriver()
                                                          });
    /// <summary>
    /// 鼠标状态驱动
    /// </summary>
    private static Stack<ICursorStateDriver> cursorStateDrivers = new Stack<ICursorStateDriver>
                                                                  (new defaultStateDriver[]
                                                                  {
                                                                   new defaultStateDriver()
                                                                  });
    public string DriverName
    {
        get
        {
            return "DefaultDriver";
        }
    }
    public bool InControl
    {
        get
        {
            return Driver == null;
        }
    }

    private CursorItem m_Cursor
    {
        get
        {
            return this[Current];
        }
    }

    private RectTransform rect
    {
        get
        {
            return cursorAnimator.transform as RectTransform;
        }
    }
    /// <summary>
    /// Asks the top style driver, and falls back to Normal only when a null driver sits on top.
    /// </summary>
    internal static CursorType Current
    {
        get
        {
            if (Driver != null)
            {
                return Driver.GetCursor();
            }
            return CursorType.Normal;
        }
    }
    internal static CursorState CursorState
    {
        get
        {
            // Nothing in this class pops state drivers, so the most recently registered state
            // driver keeps deciding the state.
            if (Stateriver != null)
            {
                return Stateriver.GetState();
            }
            return CursorState.Normal;
        }
    }
    internal static ICursorDriver Driver
    {
        get
        {
            return CursorDriverStack.Peek();
        }
    }
    internal static ICursorStateDriver Stateriver
    {
        get
        {
            if (cursorStateDrivers != null)
            {
                return cursorStateDrivers.Peek();
            }
            return null;
        }
    }

    /// <summary>
    /// Bottom-of-stack fallback for state, which always claims control and always reports Normal.
    /// </summary>
    private class defaultStateDriver : ICursorStateDriver
    {
        public string StateDriverName
        {
            get
            {
                return "Default State driver";
            }
        }
        public bool StateInControl
        {
            get
            {
                return true;
            }
        }
        public CursorState GetState()
        {
            return CursorState.Normal;
        }
    }

    /// <summary>
    /// Bottom-of-stack fallback for style. Because it always reports InControl true, the popping
    /// loop in FilterStyleDriver stops at it.
    /// </summary>
    private class defaultCursorDriver : ICursorDriver
    {
        public string DriverName
        {
            get
            {
                return "Default Style";
            }
        }
        public bool InControl
        {
            get
            {
                return true;
            }
        }
        public CursorType GetCursor()
        {
            return CursorType.Normal;
        }
    }

    #endregion
    void Reset()
    {
        // Unity calls Reset when the component is added or reset in the Inspector. It builds 18
        // CursorItems, one for each CursorType from -1 to 16, each named after its enum value,
        // with their textures left for the Inspector.
        Styles = new CursorItem[18];
        // 鼠标枚举
        for (int i = -1; i < 17; i++)
        {
            CursorType type = (CursorType)i;
            // 真正的自定义鼠标配置文件
            Styles[i + 1] = new CursorItem
            {
                type = type,
                Name = type.ToString()
            };
        }
    }
    void Update()
    {
        FilterStyleDriver();
        // Wait hides the system cursor and sets no texture. Every other type shows the cursor and
        // applies its CursorItem's texture, hotspot and mode.
        if (Current == CursorType.Wait)
        {
            Cursor.visible = false;
        }
        else
        {
            Cursor.visible = true;
            // 要影响鼠标样式，只需要确保在这里获取相应驱动克服
            Cursor.SetCursor(m_Cursor.cursor, m_Cursor.hotspot, m_Cursor.cursorMode);
        }

        #region 控制鼠标动画
        // 要影响动画样式，只需要确保在这里获取相应驱动
        // 更新动画切换策略，比如不同的状态切换到不同的动画状态
        switch (CursorState)
        {
            // The state maps to the animator float as Normal 0, Band 1 and Busy 2, and any other
            // value falls back to 0.
            case CursorState.Normal:
                cursorAnimator.SetFloat(parameterName, 0);
                break;
            case CursorState.Band:
                cursorAnimator.SetFloat(parameterName, 1);
                break;
            case CursorState.Busy:
                cursorAnimator.SetFloat(parameterName, 2);
                break;
            default:
                cursorAnimator.SetFloat(parameterName, 0);
                break;
        }
        #endregion
        // rect is the animator's transform cast to RectTransform, so positioning is skipped when
        // that cast yields null.
        if (rect)
        {
            // Measures the mouse position from the screen centre, then shifts it 9 px right and 8
            // px down. For example, on a 1920×1080 screen a mouse at (960, 540) minus (951, 548)
            // gives (9, -8).
            rect.anchoredPosition = UserInputUtility.MousePosition - new Vector3(Screen.width / 2 - 9, Screen.height / 2 + 8);
        }
    }
    void FilterStyleDriver()
    {
        // Pops every style driver that has given up control, so a finished driver stops affecting
        // the cursor without being unregistered.
        while (Driver.InControl == false)
        {
            CursorDriverStack.Pop();
        }
        if (InControl == true)
        {
            Debug.LogError($"{DateTime.Now}: cursor driver is null, this may cause some error.");
        }
    }
    #region 具体执行层面
    // 你需要为每一个类型的样式驱动编写对应的一套驱动
    // 其核心的目的在于让插件开发不依赖于工程能自动的完成鼠标的切换或样式的切换等。
    public CursorType GetCursor()
    {
        return CursorType.Normal;
    }

    public static void Hide()
    {
        Cursor.visible = false;
    }
    public static void Show()
    {
        Cursor.visible = true;
    }
    /// <summary>
    /// SetVisible and SetInvisible are aliases for Show and Hide. Update rewrites Cursor.visible
    /// every frame, so their effect lasts only until the next Update of an active CustomCursor.
    /// </summary>
    public static void SetVisible()
    {
        CustomCursor.Show();
    }
    public static void SetInvisible()
    {
        CustomCursor.Hide();
    }
    #region 触发某些行为导致的鼠标样式设置--仅控制鼠标样式，不影响其他。
    // 鼠标状态绑定 
    // 如通过某些代码设置[忙碌状态] ，本质是将自己的控制器 直接堆栈到当前控制
    // 如拖拽文件时，鼠标状态暂时添加一个复制状态，需要该状态进行复制文件到指定目录后，该状态暂时失效。
    public static void RegisterController(ICursorStateDriver driver)
    {
        // The pushed state driver decides the cursor state from the next Update onward.
        cursorStateDrivers.Push(driver);
    }
    public static void RegisterController(ICursorDriver driver)
    {
        // The pushed style driver takes over from the next Update until it reports InControl false
        // or is unregistered.
        CursorDriverStack.Push(driver);
    }
    public static bool UnRegisterController(ICursorDriver driver)
    {
        // Removes the given driver wherever it sits in the stack; the default driver always stays.
        // The result tells whether a driver was removed.
        if (driver == null || driver is defaultCursorDriver || !CursorDriverStack.Contains(driver))
        {
            return false;
        }
        // Enumerating a Stack yields items top to bottom, and the Stack constructor pushes them in
        // list order, so the list is reversed to keep the original order. For example, [C, B,
        // Default] minus B becomes [C, Default], which reverses to [Default, C] and rebuilds with
        // C on top. List.Remove drops only the topmost copy of a driver that was pushed twice.
        var kept = new List<ICursorDriver>(CursorDriverStack);
        kept.Remove(driver);
        kept.Reverse();
        CursorDriverStack = new Stack<ICursorDriver>(kept);
        return true;
    }
    #endregion

    #endregion
}
