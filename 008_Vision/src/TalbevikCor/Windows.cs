using System;
using System.Diagnostics;
using System.IO;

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

        /// <summary>
        /// 在系统文件管理器中显示文件: Windows 上打开所在文件夹并选中它, 其他系统打开所在文件夹.
        /// </summary>
        public static void OpenInExplorer(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Process.Start("explorer.exe", "/select,\"" + path + "\"");
                return;
            }
            Process.Start("xdg-open", "\"" + Path.GetDirectoryName(path) + "\"");
        }
    }
}
