/*
 * Stores font records and other rows in a local SQLite file through one shared connection. The
 * connection is held by a static instance created on first use of the class, which also creates
 * the FontFile and FontFilePreview tables. The static helpers all go through that instance. Get
 * derives the table name from the short type name, and UpdateList uses Get so that it inserts only
 * rows not already stored.
 */
using SQLite4Unity3d;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
using System.Linq;

public class objectDao
{
    internal static objectDao Database = new objectDao();
    private SQLiteConnection Conn;
    public objectDao()
    {
        Conn = new SQLiteConnection("history.db");
        Conn.CreateTable<FontFile>();
        Conn.CreateTable<FontFilePreview>();
    }

    internal static bool HasFontFile_MD5(string md5)
    {
        // Loads every FontFile row and matches md5 in memory rather than filtering in SQL.
        return Database.Conn.Query<FontFile>("select * from FontFile").Find((ff) => { return ff.md5.Equals(md5); }) != null;
    }

    /// <summary>
    /// 存在字体文件
    /// </summary>
    /// <param name="fontName"></param>
    /// <returns></returns>
    internal static bool HasFontFile_FontName(string fontName)
    {
        var sql = "select * from FontFile where FontName=?";
        List<FontFile> lst = null;
        try
        {
            lst = Database.Conn.Query<FontFile>(sql, fontName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(string.Format("sqlErr:{0},{1},objDao.l45", ex.GetType().Name, sql));
        }
        // A failed query leaves lst null, so a query error reports false instead of throwing.
        return lst != null && lst.Count > 0;
    }
    /// <summary>
    /// 存在字体文件
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    internal static bool HasFontFile_FontName(FileInfo fileInfo)
    {
        return HasFontFile_FontName(fileInfo.Name);
    }

    internal static void Add<T>(T go)
    {
        Database.Conn.Insert(go);
    }

    internal static System.Collections.Generic.List<T> Get<T>() where T : new()
    {
        var tStr = typeof(T).FullName;
        if (tStr.Contains("."))
        {
            // Keeps only the text after the last dot, e.g. "Ns.FontFile" becomes "FontFile".
            tStr = tStr.Remove(0, tStr.LastIndexOf('.') + 1);
        }
        return Database.Conn.Query<T>("select * from " + tStr);
    }

    /// <summary>
    /// 只把history.db中还没有的项加入history.db,避免重复添加
    /// </summary>
    /// <param name="lst"></param>
    public void UpdateList<T>(List<T> lst) where T:new()
    {
        // 先把依旧存在history.db的字体文件删掉(不让这些存在的历史字体文件再加入history.db)
        var nlst = Get<T>();
        // Contains uses T's Equals, so unless T overrides it, only the very same object references
        // are dropped.
        lst.RemoveAll((item) => { return nlst.Contains(item); });
        //再将剩余的历史字体文件(原来history.db没有的)加入history.db
        Conn.InsertAll(lst);
    }

    internal static void TryRemoveFontByFontName(string fontName)
    {
        Database.Conn.Query<FontFile>("delete from fontfile where FontName=?", fontName);
    }
}
