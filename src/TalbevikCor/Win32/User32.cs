using System;
using System.Drawing;
using Forms = System.Windows.Forms;

namespace TalbevikCor.Win32
{
    /// <summary>
    /// user32 的窗口与光标查询, 经由 WinForms 取得 (Mono 下没有 user32.dll).
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// 当前活动窗口的句柄; 没有时为 IntPtr.Zero.
        /// </summary>
        public static IntPtr GetForegroundWindow()
        {
            Forms.Form active = Forms.Form.ActiveForm;
            return active != null ? active.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// 光标相对屏幕左上角的像素位置.
        /// </summary>
        public static bool GetCursorPos(out Point point)
        {
            point = Forms.Cursor.Position;
            return true;
        }
    }
}
