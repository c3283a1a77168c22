/*
 * Opens a URL or a folder through the shell with UseShellExecute, so the system picks the program.
 * OpenInExplorer opens a directory path as given; for any other path it opens the parent
 * directory.
 */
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

        /// <summary>
        /// 在文件管理器里打开文件所在的文件夹.
        /// </summary>
        public static void OpenInExplorer(string path)
        {
            var folder = System.IO.Directory.Exists(path) ? path : System.IO.Path.GetDirectoryName(path);
            Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true });
        }
    }
}
