namespace TalbevikCor.Win32
{
    /// <summary>
    /// 消息框的返回值 (取值同 Win32 的 IDOK/IDCANCEL/IDYES/IDNO).
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }
}
