// Stand-in for the file dialog program (Managed/FileBrowser.exe) that FileBrowser.cs runs:
//   FileBrowser.exe <port> <multiple select> <filter> <dialog: 0 open file, 1 save file, 2 open folder>
// (a filter with spaces comes as several arguments). It shows the WinForms dialog (real under Mono) and
// sends the chosen path to 127.0.0.1:<port> over UDP, several paths joined by '|'; nothing when cancelled.
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

static class FileBrowser
{
    [STAThread]
    static void Main(string[] args)
    {
        string filter = string.Join(" ", args.Skip(2).Take(args.Length - 3));
        string chosen = null;
        switch (args[args.Length - 1])
        {
            case "0":
                using (var open = new OpenFileDialog { Filter = filter, Multiselect = bool.Parse(args[1]) })
                    if (open.ShowDialog() == DialogResult.OK) chosen = string.Join("|", open.FileNames);
                break;
            case "1":
                using (var save = new SaveFileDialog { Filter = filter })
                    if (save.ShowDialog() == DialogResult.OK) chosen = save.FileName;
                break;
            case "2":
                using (var folder = new FolderBrowserDialog())
                    if (folder.ShowDialog() == DialogResult.OK) chosen = folder.SelectedPath;
                break;
        }
        if (chosen == null) return;
        using (var udp = new UdpClient())
        {
            byte[] data = Encoding.UTF8.GetBytes(chosen);
            udp.Send(data, data.Length, "127.0.0.1", int.Parse(args[0]));
        }
    }
}
