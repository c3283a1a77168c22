/*
 * Forwards to Win32.MessageBox.ShowTopMost with an OK button and discards the result.
 */
namespace TalbevikCor.WindowsForm
{
    /// <summary>
    /// WinForms 消息框, 置顶显示.
    /// </summary>
    public static class MessageBox
    {
        public static void ShowOnTopMost(string text, string caption = "")
        {
            Win32.MessageBox.ShowTopMost(text, caption);
        }
    }
}
