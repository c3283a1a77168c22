/*
 * Keeps a SQLite table of font files (SystemWindowsFontDetails rows) in step with the fonts found
 * in managed/fonts and the operating system's font paths, and loads that table into an in-memory
 * provider list. UpdateFontDetailDatabase rescans both sources, compares them with stored
 * originPath and fontHash values, deletes rows for missing files, rebuilds rows whose MD5 changed
 * and adds rows for new files. New rows come from an external generator executable that writes
 * udres.json plus thumbnail files, which are read into the rows and then deleted.
 * FetchDataFromDatabase then refills the list that ListFont returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using TalbevikCor.Unity;
using UnityEngine;
public static class FontUtil_MovieDirector
{
    /// <summary>
    /// The same list instance is returned by ListFont and is cleared and refilled in place by
    /// FetchDataFromDatabase, so callers holding it see the refresh.
    /// </summary>
    static List<IFontDetailsProvider> collectedFonts = new List<IFontDetailsProvider>();

    //字体数据库中，包含有本机和当前目录的字体
    static List<string> LocalFontFiles = new List<string>();              //当前目录字体离索引
    /// <summary>
    /// Rebuilt as a new list on each scan, with duplicate paths dropped.
    /// </summary>
    static List<string> SystemFontFiles = new List<string>();           // 系统字体应用部分
    static string[] paths = new[] { "D:\\PangMenZhengDaoCuShuTi.ttf" };
    /// <summary>
    /// 字体路径
    /// </summary>
    static string dbPath = "managed/font.db";

    /// <summary>
    /// Row model: each row is keyed by an auto-incremented index, and FontPath is constrained
    /// unique.
    /// </summary>
    public class FontCreationDetails
    {
        [SQLite4Unity3d.Unique]
        [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.AutoIncrement]
        public int index
        {
            get;
            set;
        }
        [SQLite4Unity3d.Unique]
        public string FontPath
        {
            get;
            set;
        }
        public string DisplayName
        {
            get;
            set;
        }
        public string FileMD5
        {
            get;
            set;
        }
        public string PathMD5
        {
            get;
            set;
        }
        public string FontName
        {
            get;
            set;
        }

        public byte[] thumbData
        {
            get;
            set;
        }

        public bool CNSsupport
        {
            get;
            set;
        }
        public string desc
        {
            get;
            set;
        }
    }
    public static List<IFontDetailsProvider> ListFont()
    {
        return collectedFonts;
    }


    internal static SQLite4Unity3d.SQLiteConnection GetConnection()
    {
        // Opens a new connection on each call; the caller owns and must dispose it, and dbPath is
        // resolved against the working directory.
        var connection = new SQLite4Unity3d.SQLiteConnection(dbPath, storeDateTimeAsTicks: false);
        return connection;
    }

    internal static void FetchDataFromDatabase()
    {
        collectedFonts.Clear();
        using (var cn = GetConnection())
        {
            // Creates the table if absent, so the select does not fail on a fresh database file.
            cn.CreateTable<SystemWindowsFontDetails>();
            var query = cn.Query<SystemWindowsFontDetails>("select * from SystemWindowsFontDetails");
            foreach (var fontdata in query)
            {
                localFileDetail fl = new localFileDetail(fontdata);
                collectedFonts.Add(fl);
            }
        }
    }





    #region 本地字体和系统字体的检查和更新


    /// <summary>
    /// 更新字库数据库文件
    /// 需要新建、删除新和有变化的项
    /// </summary>
    internal static void UpdateFontDetailDatabase()
    {
        // Rescans disk first so the comparison below uses the current file lists.
        UpdateFontFiles();


        List<SystemWindowsFontDetails> searchData = null;
        using (var cn = new SQLite4Unity3d.SQLiteConnection(dbPath, storeDateTimeAsTicks: false))
        {
            cn.CreateTable<SystemWindowsFontDetails>();
            searchData = cn.Query<SystemWindowsFontDetails>("select * from SystemWindowsFontDetails");
        }

        List<string> addList = new List<string>();
        List<string> removeList = new List<string>();
        List<string> validList = new List<string>();
        List<string> verifyList = new List<string>();
        List<string> dbList = new List<string>();
        foreach (var data in searchData)
        {
            dbList.Add(data.originPath);
        }
        // A stored file that no longer exists goes to removeList; one still found by either scan
        // goes to verifyList. A row whose file exists but appears in neither scan is left
        // untouched.
        foreach (var data in searchData)
        {
            if (!File.Exists(data.originPath))
                removeList.Add(data.originPath);
            if (LocalFontFiles.Contains(data.originPath) || SystemFontFiles.Contains(data.originPath))
                verifyList.Add(data.originPath);
        }
        // Files on disk with no row yet are queued for adding; a path present in both lists is
        // queued twice, which the insert loop in AddNewFile skips.
        foreach (var item in LocalFontFiles)
        {
            if (!dbList.Contains(item)) addList.Add(item);
        }
        foreach (var item in SystemFontFiles)
        {
            if (!dbList.Contains(item)) addList.Add(item);
        }

        DateTime time0 = DateTime.Now;

        // Every verified file is fully read and hashed; a hash differing from the stored fontHash
        // puts the file into validList for rebuilding.
        var vi = verifyList.GetEnumerator();
        while (vi.MoveNext())
        {
            string file = vi.Current;
            string md5 = GetMD5(file);
            var item = searchData.Find(i => string.Equals(i.originPath, file));
            if (!string.Equals(item.fontHash , md5))
                validList.Add(file);

        }

        var ts = DateTime.Now - time0;
        // Logs counts as removed (d), changed (n), added (a) and verified (e), followed by the
        // hashing time in milliseconds.
        print($"{removeList.Count}d-{validList.Count}n-{addList.Count}a-{verifyList.Count}e - {ts.TotalMilliseconds}");
        //remove file
        if (removeList.Count > 0)
        {
            RemoveItem(removeList);
        }
        //changed file
        if (validList.Count > 0)
        {
            // Changed files are deleted first, then regenerated, so their new row replaces the old
            // one.
            RemoveItem(validList);
            AddNewFile(validList);
        }
        
        //add new file
        if (addList.Count > 0)
        {
            AddNewFile(addList);
        }
    }
    /// <summary>
    /// 新增字体文件
    /// </summary>
    /// <param name="fileNames">新增的文件列表</param>
    private static void AddNewFile(List<string> fileNames)
    {
        if (fileNames == null)
            return;
        if (fileNames.Count == 0)
        {
            print("no files");
            return;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Builds "updatedb " followed by each path and "| ", e.g. a.ttf and b.ttf give "updatedb
        // a.ttf| b.ttf| ".
        sb.Append("updatedb ");
        foreach (var file in fileNames)
        {
            sb.AppendFormat("{0}| ", file);
        }
        string udfile = "udres.json";
        // Removes a previous result file so the read below only sees this run's output; if the
        // generator writes none, ReadAllText throws and nothing is inserted.
        if (File.Exists(udfile))
            File.Delete(udfile);

        System.Diagnostics.Process exe = System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo(new FileInfo(@"Managed/FontFilePreviewImageGenerator.exe").FullName)
            {
                Arguments = sb.ToString()
            });
        // Blocks, polling every 50 ms, until the generator exits.
        while (!exe.HasExited)
        {
            Thread.Sleep(50);
        }
        print("exit code - " + exe.ExitCode);
        var createResult = LitJson.JsonMapper.ToObject<SystemWindowsFontCreateDetailsResult>(File.ReadAllText(udfile));
        var results = createResult.items;

        SystemWindowsFontDetails[] datas = new SystemWindowsFontDetails[results.Count];
        for (int i = 0; i < results.Count; i++)
        {
            var src = results[i];
            SystemWindowsFontDetails cretDescTmp = new SystemWindowsFontDetails()
            {
                originPath = src.originPath,
                FontFamilyName = src.FontFamilyName,
                fontHash = src.fontHash,
                FontName = src.FontName,
                FontNameOriginal = src.FontNameOriginal,
                FontNameSystem = src.FontNameSystem,
                fontThumb = File.ReadAllBytes(src.fontThumb)
            };
            // A hash of "err" from the generator is replaced by a locally computed MD5, so later
            // verify passes have a real value to compare.
            if (string.Equals(cretDescTmp.fontHash, "err"))
            {
                cretDescTmp.fontHash = GetMD5(cretDescTmp.originPath);
            }
            datas[i] = cretDescTmp;
            File.Delete(src.fontThumb);
        }
        using (var cn = new SQLite4Unity3d.SQLiteConnection(dbPath, storeDateTimeAsTicks: false))
        {
            cn.CreateTable<SystemWindowsFontDetails>();
            // All inserts share one transaction; list skips repeated originPath values within this
            // batch, and a failed insert is logged while the rest are still committed.
            cn.BeginTransaction();
            List<string> list = new List<string>();
            for (int i = 0; i < datas.Length; i++)
            {
                try
                {
                    if (list.Contains(datas[i].originPath) == false)
                    {
                        cn.Insert(datas[i]);
                        list.Add(datas[i].originPath);
                    }
                    else
                        print("already exist " + datas[i].originPath);
                }
                catch
                {
                    print("error add " + datas[i].originPath);
                }
            }
            cn.Commit();
        }
        print("finished");
    }
    /// <summary>
    /// 移除字体
    /// </summary>
    /// <param name="files">需要移除的字体文件名</param>
    private static void RemoveItem(List<string> files)
    {
        using (var cn = new SQLite4Unity3d.SQLiteConnection(dbPath, storeDateTimeAsTicks: false))
        {
            cn.BeginTransaction();
            foreach (var file in files)
            {
                // One parameterised delete per path, all committed together in one transaction.
                cn.Query<SystemWindowsFontDetails>("delete from SystemWindowsFontDetails where originpath = ?", file);
            }
            cn.Commit();
        }
    }
    private static void UpdateFontFiles()
    {
        UpdateFontFilesLocal();
        UpdateFontFilesSystem();
    }

    /// <summary>
    /// 本地字体文件
    /// </summary>
    private static void UpdateFontFilesLocal()
    {
        // Only top-level *.ttf files are collected; subfolders and other font extensions are not
        // scanned.
        LocalFontFiles = new List<string>();
        var localFontDir = "managed/fonts";
        if (Directory.Exists(localFontDir))
        {
            LocalFontFiles.AddRange(Directory.GetFiles(localFontDir, "*.ttf"));
        }
    }

    /// <summary>
    /// 系统字体文件
    /// </summary>
    private static void UpdateFontFilesSystem()
    {
        SystemFontFiles = new List<string>();
        foreach (var item in Font.GetPathsToOSFonts())
        {
            if (!SystemFontFiles.Contains(item))
                SystemFontFiles.Add(item);
        }
    }

    #endregion

    #region md5

    /// <summary>
    /// md5 数据源 字体完整路径
    /// </summary>
    /// <param name="datas"></param>
    /// <returns></returns>
    private static string GetMD5(byte[] datas)
    {
        //只是单纯的获取字体md5值 不包含字体名称
        byte[] re = MD5.Create().ComputeHash(datas);
        // Each hash byte becomes two uppercase hex digits, giving a 32-character string.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < re.Length; i++)
        {
            sb.Append(re[i].ToString("X2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of a string rather than a file's contents.
    /// </summary>
    private static string GetMD5Str(string key)
    {
        return GetMD5(System.Text.Encoding.UTF8.GetBytes(key));
    }
    private static string GetMD5(string filename)
    {
        if (File.Exists(filename))
        {
            var data = File.ReadAllBytes(filename);

            return GetMD5(data);
        }
        else
            return "0";
    }

    #endregion

    private static void print(object obj)
    {
        Debug.Log(obj);
    }

    public static void ReadProgramFonts()
    {
    }

    /// <summary>
    /// At Start, takes the first child Text component and loads the operating-system font whose
    /// name is that Text's displayed string, at the Text's current size.
    /// </summary>
    public class UpdateFontNameByTextName : MonoBehaviour
    {
        void Start()
        {
            var text = base.GetComponentInChildren<UnityEngine.UI.Text>();
            text.font = Font.CreateDynamicFontFromOSFont(text.text, text.fontSize);
        }
    }
}
