/*
 * Checks the config calls of SQLDAO against dataPlain.db in a temporary working folder. The test
 * creates the _cfg table itself, writes one key twice, and expects a single row that holds the
 * last value.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

public class SqlDaoConfigTests
{
    [Fact]
    public void WriteConfigInsertsThenUpdatesOneRowPerKeyInTheWorkingFoldersDatabase()
    {
        var old = Environment.CurrentDirectory;
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        // The relative Data Source used below resolves against the current directory, so the
        // database file is created in the temp folder.
        Environment.CurrentDirectory = dir;
        try
        {
            using (var c = new SQLiteConnection("Data Source=dataPlain.db"))
            {
                c.Open();
                new SQLiteCommand("create table _cfg (key text, value text)", c).ExecuteNonQuery();
            }
            Assert.True(SQLDAO.ExistTable("_cfg"));
            Assert.False(SQLDAO.TryReadconfig("lang", out _));

            SQLDAO.WriteConfig("lang", "zh");
            SQLDAO.WriteConfig("lang", "en");

            Assert.True(SQLDAO.TryReadconfig("lang", out var value));
            Assert.Equal("en", value);
            using (var c = new SQLiteConnection("Data Source=dataPlain.db"))
            {
                c.Open();
                Assert.Equal(1L, new SQLiteCommand("select count(*) from _cfg", c).ExecuteScalar());
            }
        }
        finally
        {
            Environment.CurrentDirectory = old;
            // Pooled connections can keep the database file open, which would make the folder
            // delete below fail.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }
    }
}
