/*
 * Holds the program's one main window object and opens its web pages in the system browser,
 * logging a warning instead of throwing when that fails. ThrowHelper logs an exception with a
 * location label and rethrows it wrapped. The window tracks its position from cursor drags over
 * consecutive frames, remembers the windowed size so that MaxSize and FlexSize can switch
 * fullscreen on and off, and keeps a minimized flag.
 */
using System;
using System.Diagnostics;
using TalbevikCor.Win32;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 程序级的入口: 主窗口管理器, 帮助/反馈/关于页面, 以及异常的统一上报.
/// </summary>
public static class VisionMovieDirector
{
    /// <summary>
    /// 程序主窗口.
    /// </summary>
    public static IWindowManager WmdMgr { get; } = new MainWindow();

    public static void OpenHelpPage()
    {
        OpenPage(Global.OnlineHelpUrl);
    }

    // 首版只给出产品主页与宣传页的地址, 反馈与关于都打开产品主页.
    public static void OpenReportPage()
    {
        OpenPage(Global.ProductUrl);
    }

    public static void OpenAboutPage()
    {
        OpenPage(Global.ProductUrl);
    }

    public static void OpenAlphaTest()
    {
        OpenPage(Global.WelcomeUrl);
    }

    // 用系统默认浏览器打开网页.
    private static void OpenPage(string url)
    {
        try
        {
            // UseShellExecute lets the operating system open the URL with its default handler
            // instead of running it as an executable path.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Debug.LogWarning("无法打开网页 " + url + ": " + ex.Message);
        }
    }

    public static class ThrowHelper
    {
        /// <summary>
        /// 记录异常及发生的位置, 再把它包上位置抛回给调用者.
        /// </summary>
        public static void Throw(Exception ex, string where)
        {
            Debug.LogError(string.Format("{0}: {1}", where, ex));
            // The caught exception becomes InnerException and the location becomes the message;
            // this method never returns normally.
            throw new InvalidOperationException(where, ex);
        }
    }

    /// <summary>
    /// 主窗口的状态. 全屏经由 Screen.SetResolution; 位置由拖动维护.
    /// </summary>
    private class MainWindow : IWindowManager
    {
        private Vector2Int m_Location;
        /// <summary>
        /// This starts at the screen size at construction, so calling FlexSize before any resize
        /// restores the startup size.
        /// </summary>
        private Vector2Int m_FlexSize = new Vector2Int(Screen.width, Screen.height);
        private Vector2Int m_DragOffset;
        private int m_LastDragFrame = int.MinValue;

        // 最小化只记下状态; 还原或最大化时清除.
        private bool m_Minimized;

        public Vector2Int size
        {
            get { return new Vector2Int(Screen.width, Screen.height); }
            set
            {
                m_FlexSize = value;
                Screen.SetResolution(value.x, value.y, false);
            }
        }

        /// <summary>
        /// In fullscreen the origin is reported, because the stored drag position only applies to a
        /// window.
        /// </summary>
        public Vector2Int localtion => isFullScreen ? Vector2Int.zero : m_Location;

        public bool isFullScreen => Screen.fullScreen;

        public void DragMove()
        {
            System.Drawing.Point cursor;
            User32.GetCursorPos(out cursor);
            var pos = new Vector2Int(cursor.X, cursor.Y);
            // 上一帧没有拖动, 则这是一次新的拖动: 记住光标在窗口内的偏移.
            if (Time.frameCount - m_LastDragFrame > 1)
                m_DragOffset = new Vector2Int(pos.x - m_Location.x, pos.y - m_Location.y);
            m_LastDragFrame = Time.frameCount;
            // Example: with the cursor at (500,300) and the window at (400,250), the offset is
            // (100,50); moving the cursor to (520,310) on the next frame places the window at
            // (420,260).
            m_Location = new Vector2Int(pos.x - m_DragOffset.x, pos.y - m_DragOffset.y);
        }

        public void MaxSize()
        {
            // Only a windowed size is remembered, so maximizing while already fullscreen keeps the
            // earlier windowed size.
            if (!isFullScreen)
                m_FlexSize = size;
            m_Minimized = false;
            Screen.SetResolution(Screen.width, Screen.height, true);
        }

        public void Minisize()
        {
            m_Minimized = true;
        }

        public void FlexSize()
        {
            m_Minimized = false;
            Screen.SetResolution(m_FlexSize.x, m_FlexSize.y, false);
        }

        public void Close()
        {
            Application.Quit();
        }
    }
}
