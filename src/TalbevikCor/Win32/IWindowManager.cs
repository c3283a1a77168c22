using UnityEngine;

namespace TalbevikCor.Win32
{
    /// <summary>
    /// 程序主窗口的管理: 位置, 大小, 最大化/还原/最小化/关闭, 以及跟随光标拖动.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// 窗口客户区的像素大小; 设置时退出全屏.
        /// </summary>
        Vector2Int size { get; set; }

        /// <summary>
        /// 窗口左上角相对屏幕左上角的像素位置.
        /// </summary>
        Vector2Int localtion { get; }

        bool isFullScreen { get; }

        /// <summary>
        /// 拖动中每帧调用一次: 窗口跟着光标移动.
        /// </summary>
        void DragMove();

        void MaxSize();

        void Minisize();

        /// <summary>
        /// 还原到最大化之前的窗口大小.
        /// </summary>
        void FlexSize();

        void Close();
    }
}
