/*
 * Checks iobjDao on a temporary database file: a FontFile row gets an id when inserted, a second
 * row with the same md5 is refused, and the row is still there when the file is opened again.
 */
using System.IO;
using Xunit;

public class SQLiteDaoTests
{
    [Fact]
    public void AddTableKeepsFontFilesInTheDatabaseFileAndRefusesASecondMd5()
    {
        var db = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
        using (var dao = new iobjDao(db))
        {
            dao.AddTable<FontFile>();
            var first = new FontFile("a.ttf", "A", "md5-1", "FontA");
            dao.Conn.Insert(first);
            Assert.Equal(1, first.id);
            // ThrowsAny accepts any exception type from the duplicate insert.
            Assert.ThrowsAny<System.Exception>(() => dao.Conn.Insert(new FontFile("b.ttf", "B", "md5-1", "FontB")));
        }
        using (var dao = new iobjDao(db))
        {
            // 再次打开时表已存在: AddTable 只补列, 行还在
            dao.AddTable<FontFile>();
            var rows = dao.Conn.Query<FontFile>("select * from FontFile where FontName=?", "FontA");
            Assert.Equal("a.ttf", Assert.Single(rows).FilePath);
        }
        File.Delete(db);
    }
}
