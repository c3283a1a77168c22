/*
 * Covers the font picker and the font history store. The first test drives the
 * VAeditorFontSelector singleton. After one frame it is the instance and hidden; SetOn opens it
 * with a callback, and the first SelectFont delivers the font and closes it, so a second pick
 * reaches nobody. Destroying it clears instance. The second test builds an objectDao in a
 * temporary working directory and swaps it into the static Database field. It checks adding, md5
 * and file-name lookups, reading previews and removal by file name, then restores Database and
 * closes the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SQLite4Unity3d;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class FontTests
{
    /// <summary>
    /// Covers non-public static and instance members, so the hidden objectDao methods and the
    /// Database field can be reached.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;

    static object Dao(string method, params object[] args) => UiKit.Call(typeof(objectDao), method, args);

    /// <summary>
    /// Generic variant: closes the named method over T before invoking it statically.
    /// </summary>
    static object Dao<T>(string method, params object[] args) => typeof(objectDao).GetMethod(method, Hidden).MakeGenericMethod(typeof(T)).Invoke(null, args);

    [Fact]
    public void APickedFontGoesToTheCallerOnceAndClosesThePicker()
    {
        var selector = UiKit.Add<VAeditorFontSelector>("font selector");
        UiKit.Set(selector, "closeMask", UiKit.Add<Button>("mask", selector.gameObject));
        try
        {
            // One frame runs the selector's startup code, which sets instance and deactivates the
            // object.
            UnityEngine.EngineLoop.RunFrame(0.02f);
            Assert.Same(selector, VAeditorFontSelector.instance);
            Assert.False(selector.gameObject.activeSelf);
            var picked = new List<UnityFontInfo>();
            UiKit.Call(selector, "SetOn", (Action<UnityFontInfo>)picked.Add);
            Assert.True(selector.gameObject.activeSelf);
            var song = new UnityFontInfo { DisplayName = "宋体" };
            VAeditorFontSelector.SelectFont(song);
            // The picker is already closed, so this second pick does not reach the callback.
            VAeditorFontSelector.SelectFont(new UnityFontInfo { DisplayName = "Arial" });
            Assert.Same(song, Assert.Single(picked));
            Assert.False(selector.gameObject.activeSelf);
        }
        finally { UnityEngine.Object.DestroyImmediate(selector.gameObject); }
        Assert.Null(VAeditorFontSelector.instance);
    }

    [Fact]
    public void InstalledFontsAreRememberedInHistoryDbByFileNameAndMd5UntilRemoved()
    {
        var database = typeof(objectDao).GetField("Database", Hidden);
        var before = database.GetValue(null);
        var cwd = Environment.CurrentDirectory;
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fonts_" + Path.GetRandomFileName())).FullName;
        objectDao dao;
        // The dao creates history.db in the current directory, so the directory is switched only
        // around the constructor and restored at once.
        Environment.CurrentDirectory = dir;
        try { dao = new objectDao(); }
        finally { Environment.CurrentDirectory = cwd; }
        // Every Dao call below goes through this instance via the swapped static field.
        database.SetValue(null, dao);
        try
        {
            Assert.True(File.Exists(Path.Combine(dir, "history.db")));
            Dao<FontFile>("Add", new FontFile("C:/fonts/思源黑体.ttf", "Source Han Sans", "a1b2", "思源黑体.ttf"));
            Dao<FontFilePreview>("Add", new FontFilePreview { md5 = "a1b2", thumb = new byte[] { 1, 2 } });
            Assert.True((bool)Dao("HasFontFile_MD5", "a1b2"));
            Assert.False((bool)Dao("HasFontFile_MD5", "ffff"));
            // The lookup matches on the file name only; this FileInfo's folder differs from the
            // stored path.
            Assert.True((bool)Dao("HasFontFile_FontName", new FileInfo(Path.Combine(dir, "思源黑体.ttf"))));
            Assert.False((bool)Dao("HasFontFile_FontName", "思源黑体"));
            Assert.Equal(new byte[] { 1, 2 }, Assert.Single((List<FontFilePreview>)Dao<FontFilePreview>("Get")).thumb);
            // Removing by file name also drops the md5 lookup for that font.
            Dao("TryRemoveFontByFontName", "思源黑体.ttf");
            Assert.False((bool)Dao("HasFontFile_MD5", "a1b2"));
        }
        finally
        {
            // The previous Database is put back before the connection is closed.
            database.SetValue(null, before);
            ((SQLiteConnection)UiKit.Get(dao, "Conn")).Close();
            Directory.Delete(dir, true);
        }
    }
}
