// Stand-in for SQLite4Unity3d's TableQuery<T>: the rows of one table, read when enumerated.
using System.Collections;
using System.Collections.Generic;

namespace SQLite4Unity3d
{
    public class TableQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly SQLiteConnection connection;

        public TableMapping Table { get; }

        internal TableQuery(SQLiteConnection connection, TableMapping table)
        {
            this.connection = connection;
            Table = table;
        }

        /// <summary>
        /// Real TableQuery turns Where, OrderBy and Count into SQL; here each enumeration runs
        /// select * and LINQ works over every row in memory.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return connection.Query<T>("select * from \"" + Table.TableName + "\"").GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
