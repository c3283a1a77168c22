/*
 * Shows a blocking WinForms message box and converts its result to the program's own DialogResult.
 * Show and ShowTopMost both pass their arguments to the private show, differing only in the
 * top-most flag. show first maps DefaultButtons to WinForms buttons and turns a null text or
 * caption into an empty string. It then converts the WinForms result back.
 */
using Forms = System.Windows.Forms;

namespace TalbevikCor.Win32
{
    /// <summary>
    /// 系统消息框. 通过 WinForms 显示 (Mono 下也一样), 阻塞直到用户关闭.
    /// </summary>
    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption = "")
        {
            return show(text, caption, DefaultButtons.OK, false);
        }

        /// <summary>
        /// 显示在所有窗口之上 (游戏窗口全屏时也能看到).
        /// </summary>
        public static DialogResult ShowTopMost(string text, string caption = "", DefaultButtons buttons = DefaultButtons.OK)
        {
            return show(text, caption, buttons, true);
        }

        static DialogResult show(string text, string caption, DefaultButtons buttons, bool topMost)
        {
            Forms.MessageBoxButtons formButtons;
            switch (buttons)
            {
                case DefaultButtons.YesNo:
                    formButtons = Forms.MessageBoxButtons.YesNo;
                    break;
                case DefaultButtons.YesNoCancel:
                    formButtons = Forms.MessageBoxButtons.YesNoCancel;
                    break;
                // Every other DefaultButtons value, OK included, shows a single OK button.
                default:
                    formButtons = Forms.MessageBoxButtons.OK;
                    break;
            }
            Forms.DialogResult result;
            if (topMost)
            {
                // 一个看不见的置顶窗口作为所有者, 消息框随之置顶.
                using (Forms.Form owner = new Forms.Form())
                {
                    owner.TopMost = true;
                    owner.ShowInTaskbar = false;
                    owner.Opacity = 0;
                    owner.StartPosition = Forms.FormStartPosition.CenterScreen;
                    // The owner form is fully transparent and kept off the taskbar. It is shown
                    // before the box opens so that the box has a live top-most owner. The using
                    // block disposes the owner once Show returns.
                    owner.Show();
                    result = Forms.MessageBox.Show(owner, text ?? string.Empty, caption ?? string.Empty, formButtons);
                }
            }
            else
            {
                result = Forms.MessageBox.Show(text ?? string.Empty, caption ?? string.Empty, formButtons);
            }
            switch (result)
            {
                case Forms.DialogResult.OK:
                    return DialogResult.OK;
                case Forms.DialogResult.Yes:
                    return DialogResult.Yes;
                case Forms.DialogResult.No:
                    return DialogResult.No;
                case Forms.DialogResult.Cancel:
                    return DialogResult.Cancel;
                // Any other WinForms result comes back as None.
                default:
                    return DialogResult.None;
            }
        }
    }
}
