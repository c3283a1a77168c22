/*
 * Lists the program's temp folder as lightweight vDir and vFile wrappers that build display paths
 * from their parent chain. vFileManager.ListFiles resets Root, skips excluded names and returns
 * the top-level entries. vDir.List expands one further level, linking each child to its directory
 * so FullName composes paths such as "a\b\c.txt".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
public class vFileManager : MonoBehaviour
{
    /// <summary>
    /// Matched by exact, case-sensitive name against both folders and files at the top level only.
    /// </summary>
    private static string[] excepts = new string[] { "cache"};
    public static DirectoryInfo Root { get; private set; }

    public static void ListFiles(out List<vDir> dirs, out List<vFile> files)
    {
        dirs = new List<vDir>();
        files = new List<vFile>();
        List<string> combin = new List<string>(excepts);

        // Root is reassigned on every call to the current temp folder.
        Root = new DirectoryInfo(Global.Environment.GetTempFolder());
        
        DirectoryInfo[] dis = Root.GetDirectories();
        for (int i = 0; i < dis.Length; i++)
        {
            if (combin.Contains(dis[i].Name))
                continue;
            // Top-level entries have no parent, so their FullName is just their own name, not an
            // absolute path.
            dirs.Add(new vDir(dis[i]));
        }

        FileInfo[] fis = Root.GetFiles();
        for (int i = 0; i < fis.Length; i++)
        {
            if (combin.Contains(fis[i].Name))
                continue;
            files.Add(new vFile(fis[i]));
        }
    }
}

public class vDir
{
    public vDir(DirectoryInfo directoryInfo)
    {
        root = directoryInfo;
        Parent = null;
        Name = directoryInfo.Name;
    }
    public vDir(DirectoryInfo directoryInfo, vDir vDir) : this(directoryInfo)
    {
        Parent = vDir;
    }
    DirectoryInfo root { get; set; }
    public vDir Parent { get; set; }
    public string Name { get; set; }
    public string FullName
    {
        get
        {
            if (Parent != null)
            {
                // Built recursively up the parent chain with backslashes, e.g. directory "b" under
                // "a" gives "a\b".
                return string.Format("{0}\\{1}", Parent.FullName, Name);
            }
            return Name;
        }
    }

    public void List(out List<vDir> dirs, out List<vFile> files)
    {
        dirs = new List<vDir>();
        files = new List<vFile>();

        // Returns empty lists when the directory is missing, e.g. deleted since it was listed.
        if (root == null || !root.Exists)
            return;

        // No exclusion filter here; every subfolder and file is returned with this directory as
        // parent.
        DirectoryInfo[] dis = root.GetDirectories();
        for (int i = 0; i < dis.Length; i++)
        {
            dirs.Add(new vDir(dis[i], this));
        }
        FileInfo[] fis = root.GetFiles();
        for (int i = 0; i < fis.Length; i++)
        {
            files.Add(new vFile(fis[i], this));
        }
    }
}

public class vFile
{
    public vFile(FileInfo fileInfo)
    {
        // Only the name is kept; no FileInfo reference or size is stored.
        Name = fileInfo.Name;
    }
    public vFile(FileInfo fileInfo, vDir vDir) : this(fileInfo)
    {
        Parent = vDir;
    }
    public string Name
    {
        get => string.Format("{0}{1}", fileNameWithoutExtension, fileExtension);
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Splits at the last dot and keeps the dot in the extension, e.g. "a.tar.gz" gives
                // "a.tar" and ".gz", and ".hidden" gives "" and ".hidden", so the getter rebuilds
                // the original name.
                if (value.Contains("."))
                {
                    int index = value.LastIndexOf('.');
                    fileNameWithoutExtension = value.Substring(0, index);
                    fileExtension = value.Substring(index, value.Length - index);
                }
                else
                {
                    fileNameWithoutExtension = value;
                    fileExtension = string.Empty;
                }
            }
            else
                fileExtension = fileNameWithoutExtension = string.Empty;
        }
    }
    public string fileExtension { get; set; }
    public string fileNameWithoutExtension { get; set; }
    public vDir Parent { get; set; }
    public string FullName
    {
        get
        {
            if (Parent != null)
            {
                return string.Format("{0}\\{1}", Parent.FullName, Name);
            }
            return Name;
        }
    }
}
