/*
 * Shows an EmptyForm as a modal dialog on its own STA thread, while a second STA thread writes
 * text into the form about every 50 ms through the cached SetString delegate. Callers build the
 * helper, can set Handle to choose the owner window, call Open, queue text with SetText, and end
 * with Close. Queued text is shown only after the form's Shown event, and until then, or whenever
 * the queue is empty, the current time is shown. The static print method writes numbered trace
 * markers to a file through a background task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace windowstart
{
    /// <summary>
    /// 如何使用 EmptyFormDialog.png
    /// </summary>
    class EmptyFormDialogHelper
    {
        private static bool runwrite = false;
        private static Queue<string> qs = new Queue<string>();
        /// <summary>
        /// The first call starts a task that never ends and appends one queued line to "111.txt" in
        /// the current directory every 50 ms.
        /// </summary>
        static void print(object value)
        {
            if (!runwrite)
            {
                runwrite = true;
                Task.Run(() =>
                {
                    while (true)
                    {
                        string line = null;
                        lock (qs) { if (qs.Count > 0) line = qs.Dequeue(); }
                        if (line != null)
                            System.IO.File.AppendAllText("111.txt", $"{line}{Environment.NewLine}");
                        Thread.Sleep(50);
                    }
                });
            }

            // A null value throws NullReferenceException at ToString.
            lock (qs) qs.Enqueue(value.ToString());
        }

        /// <summary>
        /// Wraps a raw window handle so it can be passed as the owner to ShowDialog.
        /// </summary>
        private class ForgWindow : IWin32Window
        {
            public IntPtr Handle { get; set; }

            public ForgWindow()
            {
                Handle = TalbevikCor.Win32.User32.GetForegroundWindow();
            }

            public ForgWindow(IntPtr handle)
            {
                Handle = handle;
            }
        }

        private Action<string> SetString;
        private Queue<string> logs;

        private bool isDialogShown = false;
        private System.Threading.Thread MainTH;
        private System.Threading.Thread SecndTH;

        private ForgWindow window;


        /// <summary>
        /// 被控制面板
        /// </summary>
        public EmptyForm Form { get; }
        /// <summary>
        /// Without a set Handle, a new wrapper is built on each read, so the owner is whichever
        /// window is in front when the dialog opens.
        /// </summary>
        private ForgWindow Window { get => window ?? new ForgWindow(); }

        /// <summary>
        /// The handle only takes effect if it is set before Open starts the dialog thread.
        /// </summary>
        public IntPtr Handle { set => window = new ForgWindow(value); }

        /// <summary>
        /// EmptyFormDialogHelper扩展了一个 EmptyForm 窗体
        /// </summary>
        /// <param name="backgroundImg"></param>
        public EmptyFormDialogHelper(System.Drawing.Image backgroundImg)
        {
            print("0001");
            logs = new Queue<string>();
            Form = new EmptyForm();
            Form.BackgroundImage = backgroundImg;
            print("0002");
            Form.UpdateBitmap();
            Form.Update();
            print("0003");
            Form.UpdateLabelText("Call from al");
            Form.SetLabelLocation(14, 452);
            Form.SetLabelColor(System.Drawing.Color.Gray);
            // PopString calls this delegate from its own thread.
            SetString = Form.SetString;
            print("0004");
        }

        // 开启一个新的任务
        public void Open()
        {
            print("0005");
            // Both threads run in STA mode. The text thread starts first and shows timestamps
            // until the dialog's Shown event fires.
            MainTH = new Thread(RunDialog);
            MainTH.SetApartmentState(ApartmentState.STA);
            SecndTH = new Thread(PopString);
            SecndTH.SetApartmentState(ApartmentState.STA);
            SecndTH.Start();
            print("0006");

            MainTH.Start();
            print("0007");
        }

        public void SetText(string value)
        {
            print($"enqueue..{value}");
            // The same lock guards the dequeue in PopString.
            lock (logs)
            {
                logs.Enqueue(value);
            }
        }

        public void Close()
        {
            print("--------000_____");
            isDialogShown = false;
            // Both threads are aborted after the form is asked to close.
            Form?.SendCMD_Close();

            SecndTH?.Abort();
            MainTH?.Abort();
        }



        [STAThread]
        void RunDialog()
        {
            print("run dialog");
            // The handlers are attached before ShowDialog, which blocks this thread until the form
            // closes.
            Form.Shown += Form_Shown;
            Form.FormClosed += Form_FormClosed;
            Form.ShowDialog(Window);
        }


        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            isDialogShown = false;
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            isDialogShown = true;
            print($"{SecndTH.IsAlive.ToString()} tet: {SecndTH.ThreadState}");
        }

        void PopString()
        {
            print($"pop[[[[[[[");
            while (true)
            {
                try
                {
                    string text = string.Empty;
                    lock (logs)
                    {
                        // Queued text is taken only while the dialog is shown, so text queued
                        // earlier waits in order.
                        if (isDialogShown && logs.Count > 0)
                        {
                            print($"dequeue ");

                            text = logs.Dequeue();
                        }
                        else
                        {
                            text = DateTime.Now.ToString();
                        }
                    }
                    SetString?.Invoke(text);
                    Thread.Sleep(50);
                    print($"sleep{logs.Count} # {isDialogShown.ToString()}");
                }
                catch (Exception ex)
                {
                    print(ex.ToString());
                    break;
                }
            }
            print($"rrr exit.");
        }
    }
}
