using System;
using System.Drawing;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 系统显示的查询, 经由 System.Drawing (Mono 下也可用).
    /// </summary>
    public static class NewWin32Api
    {
        /// <summary>
        /// 当前显示的界面缩放: 系统 DPI / 96.
        /// </summary>
        public static DisplayRectangle currentWorkingArea
        {
            get
            {
                float dpi;
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    dpi = g.DpiX;
                }
                return new DisplayRectangle { UIScale = dpi / 96f };
            }
        }
    }
}
