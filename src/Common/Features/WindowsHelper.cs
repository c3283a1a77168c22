/*
 * Works out a per-monitor scale ratio by comparing the pixel width of each monitor's current
 * display mode, read through the Win32 EnumDisplaySettings call, with the width Windows Forms
 * reports in Screen.Bounds. GetDisplayScaler does this for one screen and logs both widths to the
 * Unity console. Debug_LocalMonitorsScale returns the ratios for all screens, in Screen.AllScreens
 * order.
 */
using System.Runtime.InteropServices;
using TalbevikCor.Win32;
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using M32 = TalbevikCor.Win32.User32;
namespace Common.Features
{
    public static class WindowsHelper
    {
        [DllImport("user32.dll", EntryPoint = "EnumDisplaySettings")]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// Each entry matches the screen at the same index in Screen.AllScreens.
        /// </summary>
        internal static decimal[] Debug_LocalMonitorsScale()
        {
            var screens = Screen.AllScreens;
            int len = screens.Length;

            decimal[] scaleSeq = new decimal[len];
            for (int i = 0; i < len; i++)
            {
                scaleSeq[i] = screens[i].GetDisplayScaler();
            }

            return scaleSeq;
        }

        public static decimal GetDisplayScaler(this Screen screen)
        {
            DEVMODE dm = new DEVMODE();
            // The Win32 API expects dmSize to hold the structure size before the call.
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            // The value -1 asks for the current settings of the named device rather than a
            // numbered mode.
            WindowsHelper.EnumDisplaySettings(screen.DeviceName, -1, ref dm);

            UnityEngine.Debug.LogWarning($"{dm.dmPelsWidth} / {screen.Bounds.Width}");
            // Example: a 3840-pixel mode reported as 2560 wide gives 1.50. A zero Bounds.Width
            // throws DivideByZeroException.
            return Math.Round(decimal.Divide(dm.dmPelsWidth, screen.Bounds.Width), 2);
        }
    }
}
