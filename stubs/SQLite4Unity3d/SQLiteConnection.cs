// Stand-in for SQLite4Unity3d's SQLiteConnection (sqlite-net): a real SQLite database file, handed on to
// System.Data.SQLite (the served package, over the system's libsqlite3, on x86 and Arm alike).
// Tables follow the classes as sqlite-net maps them; "?" in a query takes the arguments in order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Db = System.Data.SQLite;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : IDisposable
    {
        private readonly Dictionary<Type, TableMapping> mappings = new Dictionary<Type, TableMapping>();
        private readonly bool storeDateTimeAsTicks;
        private Db.SQLiteConnection db;
        private int transactionDepth;

        public IEnumerable<TableMapping> TableMappings => mappings.Values;

        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = true)
        {
            this.storeDateTimeAsTicks = storeDateTimeAsTicks;
            db = new Db.SQLiteConnection("Data Source=" + databasePath + ";Version=3");
            db.Open();
        }

        public TableMapping GetMapping(Type type)
        {
            if (!mappings.TryGetValue(type, out var map))
            {
                map = new TableMapping(type);
                mappings[type] = map;
            }
            return map;
        }

        public int CreateTable<T>()
        {
            return CreateTable(typeof(T));
        }

        /// <summary>Creates the table, or adds the columns it lacks when it is already there.</summary>
        public int CreateTable(Type ty)
        {
            var map = GetMapping(ty);
            var existing = new List<string>();
            using (var cmd = NewCommand("pragma table_info(\"" + map.TableName + "\")"))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read()) existing.Add(reader.GetString(1));
            }
            if (existing.Count == 0)
            {
                var cols = map.Columns.Select(p => "\"" + p.Name + "\" " + TableMapping.SqlType(p.PropertyType)
                    + (p == map.PK ? " primary key" : "") + (p == map.PK && map.IsAutoInc(p) ? " autoincrement" : ""));
                Execute("create table if not exists \"" + map.TableName + "\"(" + string.Join(", ", cols) + ")");
            }
            else
            {
                foreach (var p in map.Columns.Where(c => !existing.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
                    Execute("alter table \"" + map.TableName + "\" add column \"" + p.Name + "\" " + TableMapping.SqlType(p.PropertyType));
            }
            foreach (var p in map.Columns.Where(c => c.IsDefined(typeof(UniqueAttribute), true)))
                Execute("create unique index if not exists \"" + map.TableName + "_" + p.Name + "\" on \"" + map.TableName + "\"(\"" + p.Name + "\")");
            return existing.Count == 0 ? 1 : 0;
        }

        public int Execute(string query, params object[] args)
        {
            using (var cmd = NewCommand(query, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs the query and builds a T for each row, columns matched to properties by name.</summary>
        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            var map = GetMapping(typeof(T));
            var result = new List<T>();
            using (var cmd = NewCommand(query, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var prop = map.FindColumn(reader.GetName(i));
                        if (prop != null && !reader.IsDBNull(i))
                            prop.SetValue(row, FromDb(reader.GetValue(i), prop.PropertyType));
                    }
                    result.Add(row);
                }
            }
            return result;
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this, GetMapping(typeof(T)));
        }

        /// <summary>Inserts the object's row; an auto-increment key gets the new row id.</summary>
        public int Insert(object obj)
        {
            if (obj == null) return 0;
            var map = GetMapping(obj.GetType());
            var cols = map.Columns.Where(p => !(p == map.PK && map.IsAutoInc(p))).ToArray();
            var sql = "insert into \"" + map.TableName + "\"(" + string.Join(",", cols.Select(p => "\"" + p.Name + "\""))
                + ") values (" + string.Join(",", cols.Select(p => "?")) + ")";
            int count = Execute(sql, cols.Select(p => p.GetValue(obj)).ToArray());
            if (map.PK != null && map.IsAutoInc(map.PK))
            {
                using (var cmd = NewCommand("select last_insert_rowid()"))
                {
                    map.PK.SetValue(obj, Convert.ChangeType(cmd.ExecuteScalar(), map.PK.PropertyType));
                }
            }
            return count;
        }

        /// <summary>Inserts every object in one transaction: all go in, or none.</summary>
        public int InsertAll(IEnumerable objects)
        {
            int count = 0;
            bool own = transactionDepth == 0;
            if (own) BeginTransaction();
            try
            {
                foreach (var o in objects) count += Insert(o);
                if (own) Commit();
            }
            catch
            {
                if (own) Rollback();
                throw;
            }
            return count;
        }

        public void BeginTransaction()
        {
            // Nested calls here only deepen a count and leave the one transaction open; sqlite-net
            // instead throws InvalidOperationException when a transaction is already open.
            if (transactionDepth++ == 0) Execute("begin transaction");
        }

        public void Commit()
        {
            // Only the Commit that brings the depth back to zero commits, so two BeginTransaction
            // calls need two Commits; sqlite-net commits on any Commit and resets its depth to
            // zero.
            if (transactionDepth > 0 && --transactionDepth == 0) Execute("commit");
        }

        public void Rollback()
        {
            if (transactionDepth > 0)
            {
                transactionDepth = 0;
                Execute("rollback");
            }
        }

        public void Close()
        {
            if (db != null)
            {
                db.Close();
                db.Dispose();
                db = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private Db.SQLiteCommand NewCommand(string sql, params object[] args)
        {
            if (db == null) throw new ObjectDisposedException(nameof(SQLiteConnection));
            var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            foreach (var a in args ?? new object[0])
                cmd.Parameters.Add(new Db.SQLiteParameter { Value = ToDb(a) });
            return cmd;
        }

        private object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is DateTime dt)
                return storeDateTimeAsTicks ? (object)dt.Ticks : dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (value is bool b) return b ? 1 : 0;
            if (value is Enum) return Convert.ToInt64(value);
            return value;
        }

        private object FromDb(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(DateTime))
                return value is long ticks ? new DateTime(ticks) : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value));
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
