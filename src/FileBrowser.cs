/*
 * Shows native file and folder dialogs by launching an external helper executable and receiving
 * the chosen path back over UDP. Each private dialog method takes a free UDP port, listens on it
 * with UnicClient, starts the helper with the port, multi-select flag, filter and dialog kind as
 * arguments, then blocks, polling every 100 ms, until the helper exits. The public Async methods
 * run that blocking call inside Task.Run, check the returned path against the file system and
 * queue the callback through CoroutineHelper.PushJob. The single-callback overloads call back only
 * on success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using TalbevikCor.Unity;
using TalbevikCor.Network;
using UnityEngine;
using System.Threading.Tasks;

public class FileBrowser
{
    /// <summary>
    /// Relative path, resolved against the process working directory when FullName is read.
    /// </summary>
    private static FileInfo exeFile = new FileInfo("Managed/FileBrowser.exe");
    private static string OpenFile(string filter)
    {
        int port = NetworkEnv.GetAvailableUdpPort();
        UnicClient client = null;
        Process exe = null;
        string result = string.Empty;

        ProcessStartInfo startInfo = new ProcessStartInfo();
        result = string.Empty;

        if (exe?.HasExited==false)
            exe?.Kill();
        exe = null;
        // The handler keeps only the first non-empty message, decoded as UTF-8, and then kills the
        // helper so the wait loop below ends; result is captured by the closure, so the value
        // stored here is what the method returns.
        client = new UnicClient(port, new MessageReceiveHandler((dat, ep) =>
        {
            if (string.IsNullOrEmpty(result))
                result = Encoding.UTF8.GetString(dat);
            if (exe?.HasExited == false)
                exe?.Kill();
        }));

        startInfo.FileName = exeFile.FullName;
        startInfo.Arguments = GetOpenFolderParmater(false, filter, port,dialogT.OpenFile);
        exe = Process.Start(startInfo);
        // Blocks the calling thread until the helper exits; the Async wrappers run this inside
        // Task.Run.
        while (!exe.HasExited)
        {
            System.Threading.Thread.Sleep(100);
        }
        client.Dispose();
        return result;
    }

    private static string[] OpenFiles(string filter)
    {
        int port = NetworkEnv.GetAvailableUdpPort();
        UnicClient client = null;
        Process exe = null;
        string result = string.Empty;

        ProcessStartInfo startInfo = new ProcessStartInfo();
        result = string.Empty;

        if (exe?.HasExited == false)
            exe?.Kill();
        exe = null;
        client = new UnicClient(port, new MessageReceiveHandler((dat, ep) =>
        {
            if (string.IsNullOrEmpty(result))
                result = Encoding.UTF8.GetString(dat);
            if (exe?.HasExited == false)
                exe?.Kill();
        }));

        startInfo.FileName = exeFile.FullName;
        startInfo.Arguments = GetOpenFolderParmater(true, filter, port,dialogT.OpenFile);

        exe = Process.Start(startInfo);
        while (!exe.HasExited)
        {
            System.Threading.Thread.Sleep(100);
        }
        client.Dispose();

        // Multiple paths arrive joined by '|'; an empty reply splits into a one-element array
        // holding an empty string, which OpenFilesAsync treats as failure.
        return result.Split('|');
    }
    private static string SaveFile(string filter)
    {

        int port = NetworkEnv.GetAvailableUdpPort();
        UnicClient client = null;
        Process exe = null;
        string result = string.Empty;

        ProcessStartInfo startInfo = new ProcessStartInfo();
        result = string.Empty;

        if (exe?.HasExited == false)
            exe?.Kill();
        exe = null;
        client = new UnicClient(port, new MessageReceiveHandler((dat, ep) =>
        {
            if (string.IsNullOrEmpty(result))
                result = Encoding.UTF8.GetString(dat);
            if (exe?.HasExited == false)
                exe?.Kill();
        }));

        startInfo.FileName = exeFile.FullName;
        startInfo.Arguments = GetOpenFolderParmater(true, filter, port, dialogT.SaveFile);

        exe = Process.Start(startInfo);
        while (!exe.HasExited)
        {
            System.Threading.Thread.Sleep(100);
        }
        client.Dispose();

        return result;
    }
    private static string OpenFolder()
    {
        int port = NetworkEnv.GetAvailableUdpPort();
        UnicClient client = null;
        Process exe = null;
        string result = string.Empty;

        ProcessStartInfo startInfo = new ProcessStartInfo();
        result = string.Empty;

        if (exe?.HasExited == false)
            exe?.Kill();
        exe = null;
        client = new UnicClient(port, new MessageReceiveHandler((dat, ep) =>
        {
            if (string.IsNullOrEmpty(result))
                result = Encoding.UTF8.GetString(dat);
            if (exe?.HasExited == false)
                exe?.Kill();
        }));

        startInfo.FileName = exeFile.FullName;
        // Passes a fixed filter for png and jpg patterns.
        startInfo.Arguments = GetOpenFolderParmater(true, "图像文件|*.png;*.jpg", port,dialogT.OpenFolder);
        exe = Process.Start(startInfo);
        while (!exe.HasExited)
        {
            System.Threading.Thread.Sleep(100);
        }
        client.Dispose();
        return result;
    }
    public static void OpenFileAsync(string filter, Action<bool, string> onfinished)
    {
        Task.Run(() =>
        {
            string filename = OpenFile(filter);
            // An empty reply or the literal reply "cancel" counts as failure; otherwise the file
            // must also exist.
            bool success = (!string.IsNullOrEmpty(filename)) && (!filename.Equals("cancel"));
            success = success && File.Exists(filename);
            CoroutineHelper.PushJob(() =>
            {
                onfinished?.Invoke(success, filename);
            });
        });
    }
    public static void OpenFilesAsync(string filter, Action<bool, string[]> onfinished)
    {
        Task.Run(() =>
        {
            string[] filenames = OpenFiles(filter);

            // Only the first path is checked for "cancel" and existence; the remaining entries are
            // passed to the callback unchecked.
            bool success = (!string.IsNullOrEmpty(filenames?[0])) && (!filenames[0].Equals("cancel"));
            success = success && File.Exists(filenames[0]);
            CoroutineHelper.PushJob(() =>
            {
                onfinished?.Invoke(success, filenames);
            });
        });
    }
    public static void SaveFileAsync(string filter, Action<bool, string> onfinished)
    {
        Task.Run(() =>
        {

            string savename = SaveFile(filter);
            bool success = (!string.IsNullOrEmpty(savename)) && (!savename.Equals("cancel"));
            // A save target need not exist yet, so only its directory is checked; FileInfo throws
            // on an empty or malformed path, and the catch then reports failure with an empty
            // name.
            try
            {
                FileInfo fi = new FileInfo(savename);
                success = success && fi.Directory.Exists;
            }
            catch
            {
                success = false;
                savename = string.Empty;
            }
            CoroutineHelper.PushJob(() =>
            {
                onfinished?.Invoke(success, savename);
            });
        });
    }

    public static void OpenFolderAsync(Action<bool, string> onfinished)
    {
        Task.Run(() =>
        {
            string filename = OpenFolder();
            bool success = (!string.IsNullOrEmpty(filename)) && (!filename.Equals("cancel"));
            // A folder result must name an existing directory, not a file.
            success = success && Directory.Exists(filename);
            CoroutineHelper.PushJob(() =>
            {
                onfinished?.Invoke(success, filename);
            });
        });
    }
    /// <summary>
    /// Success-only overload: the callback is never called on cancel or an invalid path.
    /// </summary>
    public static void OpenFileAsync(string filter, Action<string> onfinished)
    {
        OpenFileAsync(filter, (ok, filename) =>
        {
            if (ok)
                onfinished?.Invoke(filename);
        });
    }
    public static void OpenFilesAsync(string filter, Action<string[]> onfinished)
    {
        OpenFilesAsync(filter, (ok, filenames) =>
        {
            if (ok)
                onfinished?.Invoke(filenames);
        });
    }
    public static void SaveFileAsync(string filter, Action<string> onfinished)
    {
        SaveFileAsync(filter, (ok, filename) =>
        {
            if (ok)
                onfinished?.Invoke(filename);
        });
    }
    public static void OpenFolderAsync(Action<string> onfinished)
    {
        OpenFolderAsync((ok, folder) =>
        {
            if (ok)
                onfinished?.Invoke(folder);
        });
    }

    public const string ImageFilter = "图像文件|*.png;*.jpg;*.bmp";
    private static string GetOpenFolderParmater(bool multipleSelect,string filter,int port,dialogT dialog)
    {
        // Space-separated arguments, e.g. port 50123, multi-select, filter "*.png" and OpenFile
        // give "50123 True *.png 0"; the bool is written as "True"/"False" and the dialog kind as
        // its number.
        return $"{port} {multipleSelect} {filter} {(int)dialog}";
    }
    /// <summary>
    /// The numeric values are sent to the helper as the last argument, so they must stay fixed.
    /// </summary>
    private enum dialogT
    {
        OpenFile = 0,
        SaveFile = 1,
        OpenFolder = 2,
    }
}
