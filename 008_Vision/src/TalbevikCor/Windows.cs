using System.Diagnostics;

namespace TalbevikCor
{
    /// <summary>
    /// 系统外壳的操作.
    /// </summary>
    public static class Windows
    {
        /// <summary>
        /// 用系统默认浏览器打开网址.
        /// </summary>
        public static void OpenInBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
