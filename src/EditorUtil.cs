using System;

/// <summary>
/// 编辑器的视频输出入口: 按输出窗口的设置开始渲染, 并让其它界面知道是否正在渲染.
/// </summary>
public static class EditorUtil
{
    private static VideoOutputManager m_current;

    /// <summary>
    /// 正在录制视频时为 true, 此时界面不响应按键, 也不切换编辑状态.
    /// </summary>
    public static bool isVideoRendering => m_current != null && m_current.isCapturing;

    public static VideoOutputManager GetCurrentVideoOutputManager()
    {
        return m_current;
    }

    /// <summary>
    /// 按输出窗口当前的分辨率, 帧率, 格式和保存位置开始渲染, 返回这次渲染的管理者.
    /// 场景里没有可用的录制组件时抛出异常, 带上原因.
    /// </summary>
    public static VideoOutputManager RenderVideo()
    {
        var window = VideoOutputWindow.singleton;
        if (window == null)
            throw new InvalidOperationException("视频输出窗口不存在, 无法读取输出设置");
        var manager = VideoOutputManager.CreateUtil(out string error);
        if (manager == null)
            throw new InvalidOperationException(error);
        m_current = manager;
        manager.BeginRender(window.CreateConfig());
        return manager;
    }
}
