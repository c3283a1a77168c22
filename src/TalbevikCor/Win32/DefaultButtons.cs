namespace TalbevikCor.Win32
{
    /// <summary>
    /// 消息框的按钮组合 (取值同 Win32 的 MB_OK/MB_YESNOCANCEL/MB_YESNO).
    /// </summary>
    public enum DefaultButtons
    {
        OK = 0,
        YesNoCancel = 3,
        YESNOCANCEL = YesNoCancel,
        YesNo = 4,
    }
}
