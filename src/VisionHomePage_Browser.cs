/*
 * The project browser page. On Start it hands itself to the disk lister, and SetNewFolder refills
 * ProjectFiles with the full paths of one folder's .vproj files.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 主页的本地浏览页: 左侧列出磁盘和常用文件夹, 选中后列出该文件夹里的项目文件 (.vproj).
/// </summary>
public class VisionHomePage_Browser : TreeMenuUGUIPanel
{
    [SerializeField]
    private VisionHomePage_DiskLister diskLister;

    /// <summary>
    /// 当前文件夹里的项目文件, 按名称排序.
    /// </summary>
    public List<string> ProjectFiles { get; } = new List<string>();

    protected override void Start()
    {
        base.Start();
        if (diskLister) diskLister.Init(this);
    }

    /// <summary>
    /// 打开文件夹; 不存在或不能读的文件夹列出空表.
    /// </summary>
    public void SetNewFolder(string folder)
    {
        // The list is cleared first, so a missing or failing folder leaves an empty list rather
        // than the previous folder's files.
        ProjectFiles.Clear();
        try
        {
            if (Directory.Exists(folder))
            {
                ProjectFiles.AddRange(Directory.GetFiles(folder, "*.vproj"));
                // The entries are full paths sharing the folder prefix, so in effect they sort by
                // file name, ignoring case: "b.vproj" falls between "A.vproj" and "C.vproj".
                ProjectFiles.Sort(System.StringComparer.OrdinalIgnoreCase);
            }
        }
        catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException)
        {
            TalbevikDebug.LogWarning($"can not list folder {folder}: {e.Message}");
        }
    }
}
