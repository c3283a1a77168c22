/*
 * Captures the primary screen into a bitmap when the form is built, then shows that frozen image
 * as a borderless, topmost, full-screen form. A left click reads the pixel under the cursor from
 * the snapshot rather than from the live screen. Setting DialogResult ends a modal ShowDialog, and
 * a right click or Escape cancels it.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// 屏幕取色: 打开时截下整个主屏幕铺满窗口, 左键点哪里就取哪里的颜色 (DialogResult.OK),
/// 右键或 Esc 取消.
/// </summary>
public class ScreenPixelPicker : Form
{
    private readonly Bitmap snapshot;

    public System.Drawing.Color SelectedColor { get; private set; }

    public ScreenPixelPicker()
    {
        Rectangle bounds = Screen.PrimaryScreen.Bounds;
        snapshot = new Bitmap(bounds.Width, bounds.Height);
        using (var g = Graphics.FromImage(snapshot))
        {
            g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
        }
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        Bounds = bounds;
        TopMost = true;
        Cursor = Cursors.Cross;
        BackgroundImage = snapshot;
        // KeyPreview lets the form itself receive Escape before any focused control handles the
        // key.
        KeyPreview = true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // The form's bounds equal the snapshot's size, so client coordinates map one to one onto
        // pixels. The range check keeps GetPixel from throwing on an out-of-range point.
        if (e.Button == MouseButtons.Left && e.X >= 0 && e.Y >= 0 && e.X < snapshot.Width && e.Y < snapshot.Height)
        {
            SelectedColor = snapshot.GetPixel(e.X, e.Y);
            DialogResult = DialogResult.OK;
        }
        else if (e.Button == MouseButtons.Right)
        {
            DialogResult = DialogResult.Cancel;
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Escape)
            DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            snapshot.Dispose();
        base.Dispose(disposing);
    }
}
