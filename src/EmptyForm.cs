/*
 * Borderless splash form whose one label shows status text over the background image. Only
 * SetString and SendCMD_Close move their work onto the form's thread. UpdateLabelText,
 * SetLabelLocation, SetLabelColor and UpdateBitmap change controls directly, so they must be
 * called on the form's thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// 无边框的启动窗体: 大小跟随背景图, 图上一行文字. SetString 和 SendCMD_Close 可以从其他线程调用.
/// </summary>
public class EmptyForm : Form
{
    private readonly Label label;

    public EmptyForm()
    {
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        ShowInTaskbar = false;
        // AutoSize makes the label's width follow its text, and the transparent background lets
        // the image show through.
        label = new Label { AutoSize = true, BackColor = Color.Transparent };
        Controls.Add(label);
    }

    /// <summary>
    /// 窗体大小设为背景图的大小; 没有背景图时不变.
    /// </summary>
    public void UpdateBitmap()
    {
        if (BackgroundImage != null)
        {
            ClientSize = BackgroundImage.Size;
        }
    }

    public void UpdateLabelText(string text)
    {
        label.Text = text;
    }

    public void SetLabelLocation(int x, int y)
    {
        label.Location = new Point(x, y);
    }

    public void SetLabelColor(Color color)
    {
        label.ForeColor = color;
    }

    /// <summary>
    /// 设置文字; 从其他线程调用时转到窗体的线程.
    /// </summary>
    public void SetString(string text)
    {
        RunOnFormThread(() => label.Text = text);
    }

    /// <summary>
    /// 关闭窗体; 从其他线程调用时转到窗体的线程.
    /// </summary>
    public void SendCMD_Close()
    {
        RunOnFormThread(Close);
    }

    private void RunOnFormThread(Action action)
    {
        // Calls made after the form is disposed are dropped.
        if (IsDisposed) return;
        // Before the handle exists, the action runs on the calling thread. BeginInvoke does not
        // wait, so the caller may return before the change is made.
        if (IsHandleCreated && InvokeRequired)
        {
            BeginInvoke(action);
        }
        else
        {
            action();
        }
    }
}
