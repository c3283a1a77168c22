using System;
using System.IO;
using System.Reflection;
using SQLite4Unity3d;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class FontHistoryDbTests
    {
        static void Add<T>(T row) => typeof(objectDao).GetMethod("Add", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(typeof(T)).Invoke(null, new object[] { row });

        [Fact]
        public void InstalledFontsAreRememberedInHistoryDbByFileNameAndMd5UntilRemoved()
        {
            var database = typeof(objectDao).GetField("Database", BindingFlags.Static | BindingFlags.NonPublic);
            var conn = typeof(objectDao).GetField("Conn", BindingFlags.Instance | BindingFlags.NonPublic);
            var before = database.GetValue(null);
            var cwd = Environment.CurrentDirectory;
            var dir = Path.Combine(Path.GetTempPath(), "jobs4_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            objectDao dao;
            Environment.CurrentDirectory = dir;
            try { dao = new objectDao(); }
            finally { Environment.CurrentDirectory = cwd; }
            database.SetValue(null, dao);
            try
            {
                Assert.True(File.Exists(Path.Combine(dir, "history.db")));
                Add(new FontFile("C:/fonts/思源黑体.ttf", "Source Han Sans", "a1b2", "思源黑体.ttf"));
                Add(new FontFilePreview { md5 = "a1b2", thumb = new byte[] { 1, 2 } });

                Assert.True((bool)Jobs0Kit.CallOn(typeof(objectDao), null, "HasFontFile_MD5", "a1b2"));
                Assert.False((bool)Jobs0Kit.CallOn(typeof(objectDao), null, "HasFontFile_MD5", "ffff"));
                Assert.True((bool)Jobs0Kit.CallOn(typeof(objectDao), null, "HasFontFile_FontName", new FileInfo(Path.Combine(dir, "思源黑体.ttf"))));
                Assert.False((bool)Jobs0Kit.CallOn(typeof(objectDao), null, "HasFontFile_FontName", "思源黑体"));
                var previews = typeof(objectDao).GetMethod("Get", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(typeof(FontFilePreview)).Invoke(null, null);
                Assert.Equal(new byte[] { 1, 2 }, Assert.Single((System.Collections.Generic.List<FontFilePreview>)previews).thumb);

                Jobs0Kit.CallOn(typeof(objectDao), null, "TryRemoveFontByFontName", "思源黑体.ttf");
                Assert.False((bool)Jobs0Kit.CallOn(typeof(objectDao), null, "HasFontFile_MD5", "a1b2"));
            }
            finally
            {
                database.SetValue(null, before);
                ((SQLiteConnection)conn.GetValue(dao)).Close();
                Directory.Delete(dir, true);
            }
        }
    }
}
