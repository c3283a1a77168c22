/*
 * Supplies the app's writable data folder, creating it on every read, and copies files after
 * creating the destination folder.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 程序自己的文档目录与文件复制.
/// </summary>
public static class Storage
{
    /// <summary>
    /// 程序写入下载, 临时文件与更新包的根目录 (需要读写权限); 与进程的工作目录无关.
    /// </summary>
    public static string DocumentRoot
    {
        get
        {
            var root = Application.persistentDataPath;
            Directory.CreateDirectory(root);
            return root;
        }
    }

    /// <summary>
    /// 复制文件, 目标目录不存在时先建好.
    /// </summary>
    public static void Copy(string source, string dest, bool overwrite)
    {
        // GetFullPath resolves a relative dest against the working directory before the folder is
        // taken.
        var dir = Path.GetDirectoryName(Path.GetFullPath(dest));
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.Copy(source, dest, overwrite);
    }
}
