/// <summary>
/// Shared enumerations whose members carry explicit values, so the numbers decide casts and
/// comparisons, not the declaration order.
/// </summary>
public enum AccountState
{
    未登录 = -1,
    登陆中 = 0,
    已登录 = 1,
    注册中 = 2,
}

public enum AccountType
{
    试用版 = -1,
    免费版 = 0,
    个人版 = 1,
    专业版 = 2,
    教育版 = 3,
    企业版 = 4,
    LTS = 5,
}

public enum TelvarelFetchStep
{
    None = 0,
    WaitInput = 1,
    Post = 2,
    WaitResult = 3,
    Downloading = 4,
    Error = 5,
    Finished = 6,
}

public enum ApplicationState
{
    Nil = 0,
    TmpManage = 1,
    Edit = 2,
    Play = 3,
    MovieDirector = 4,
}

public enum AssetState
{
    NeedDownload = 0,
    Downloading = 1,
    Ready = 2,
}

public enum AssetsTag
{
    地形 = 0,
    天空 = 1,
    石头 = 2,
    树木 = 3,
    建筑 = 4,
    其他 = 5,
}

public enum ButtonStates
{
    Normal = 0,
    HightLighted = 1,
    Pressed = 2,
    selected = 3,
    Disabled = 4,
}

public enum CameraFlag
{
    Flash = 1,
    Roaming = 2,
    Undefine = 999,
}

public enum CursorState
{
    Normal = 0,
    /// <summary>
    /// Band is the only negative member, so any check for values below Normal selects just this
    /// one.
    /// </summary>
    Band = -1,
    Busy = 1,
}

public enum CursorType
{
    Normal = 0,
    Straw = 1,
    Hand = 2,
    Hand_Point = 3,
    Rotate = 4,
    Rotate_TopRight = 5,
    Rotate_BottomRight = 6,
    Rotate_TopLeft = 7,
    Rotate_BottomLeft = 8,
    View_Eyes = 9,
    Hand_Stop = 10,
    Move = 11,
    Wait = 12,
    Zoom_TopRight = 13,
    Zoom_TopLeft = 14,
    Zoom_Horizontal = 15,
    Zoom_Vertical = 16,
    TextInput = 17,
    None = -1,
}

/// <summary>
/// Single axes are powers of two and pairs are their bitwise OR, e.g. XZ = X | Z = 1 | 4 = 5; ALL
/// is -1, which has every bit set, so ALL &amp; any axis is nonzero.
/// </summary>
public enum CustomHandleAxis
{
    ALL = -1,
    Unknow = 0,
    X = 1,
    Y = 2,
    Z = 4,
    W = 8,
    XY = 3,
    XZ = 5,
    YZ = 6,
}

internal enum DownloadTaskState
{
    /// <summary>
    /// Since None is -1, default(DownloadTaskState) is GetReady, not None, and the same holds for
    /// other enums here whose 0 member is not a none value.
    /// </summary>
    None = -1,
    GetReady = 0,
    Downloading = 1,
    Finished = 2,
    Failure = 3,
    Cancel = 4,
}

public enum EdgeHandleAnchor
{
    none = -1,
    topLeft = 0,
    topCenter = 1,
    topRight = 2,
    midLeft = 3,
    midCenter = 4,
    midRight = 5,
    lowLeft = 6,
    lowCenter = 7,
    lowRight = 8,
}

public enum EdgeHandleType
{
    none = 0,
    resize = 1,
    rotate = 2,
}

public enum EditorHandle
{
    Handle = 0,
    Position = 1,
    Rotation = 2,
    Scale = 3,
    RectangleSelection = 4,
    TextInput = 5,
    TextMask = 6,
    TextMaskP = 7,
    None = -1,
    /// <summary>
    /// Select, Move and Rotate reuse the values of Handle, Position and Rotation, so each pair is
    /// one value and ToString may print either name.
    /// </summary>
    Select = Handle,
    Move = Position,
    Rotate = Rotation,
}

public enum EditorState
{
    unknow = -1,
    not_initialized = 0,
    initializing = 1,
    initialized = 2,
    running = 3,
    paused = 4,
    beforeQuit = 5,
    quiting = 6,
    quited = 7,
}

public enum EditorUIAlignMethod
{
    None = 0,
    Top = 1,
    Bottom = 2,
    Left = 3,
    Right = 4,
}

public enum EditorViewState
{
    None = -1,
    Unknow = 0,
    SceneEditor = 1,
    StageEditor = 2,
    CameraEditor = 3,
    CanvasEditor = 4,
    CustomLayout = 5,
}

/// <summary>
/// Numbers differ from HotkeyCMD: cmd_delete is 0 here while HotkeyCMD.Delete is 3, so a numeric
/// cast between the two turns delete into HotkeyCMD.None.
/// </summary>
public enum HK_CMD
{
    cmd_delete = 0,
    cmd_copy = 1,
    cmd_paste = 2,
}

public enum HandleAnchor2D
{
    none = -1,
    highLeft = 0,
    highCenter = 1,
    highRight = 2,
    CenterLeft = 3,
    Center = 4,
    CenterRight = 5,
    LowLeft = 6,
    LowCenter = 7,
    LowRight = 8,
}

/// <summary>
/// Values run without gaps from -4 to 11 in the groups Normal, Warming, Error and Exception, so a
/// group can be tested by range, e.g. 4 to 6 covers the Warming members.
/// </summary>
public enum TalbevikDebugLogType
{
    Normal_1 = -4,
    Normal_2 = -3,
    Normal_3 = -2,
    Normal_4 = -1,
    Normal_5 = 0,
    Normal_6 = 1,
    Normal_7 = 2,
    Normal_8 = 3,
    Warming_1 = 4,
    Warming_2 = 5,
    Warming_3 = 6,
    Error_1 = 7,
    Error_2 = 8,
    Error_3 = 9,
    Error_4 = 10,
    Exception = 11,
}

public enum HotkeyCMD
{
    None = 0,
    Copy = 1,
    Paste = 2,
    Delete = 3,
}
