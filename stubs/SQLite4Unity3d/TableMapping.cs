// Stand-in for SQLite4Unity3d's TableMapping: how a class maps to a table (sqlite-net rules: the table
// is named after the class, a column for each public read/write instance property).
using System;
using System.Linq;
using System.Reflection;

namespace SQLite4Unity3d
{
    public class TableMapping
    {
        public string TableName { get; }
        internal PropertyInfo[] Columns { get; }
        internal PropertyInfo PK { get; }

        public TableMapping(Type type)
        {
            TableName = type.Name;
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .ToArray();
            PK = Columns.FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
        }

        internal bool IsAutoInc(PropertyInfo p)
        {
            return p.IsDefined(typeof(AutoIncrementAttribute), true);
        }

        internal PropertyInfo FindColumn(string name)
        {
            return Columns.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static string SqlType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            // long and uint are declared "integer" here, where sqlite-net declares them "bigint";
            // SQLite gives both integer affinity.
            if (t == typeof(bool) || t == typeof(byte) || t == typeof(short) || t == typeof(int) || t == typeof(long)
                || t == typeof(uint) || t == typeof(ushort) || t == typeof(sbyte) || t.IsEnum)
                return "integer";
            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                return "float";
            if (t == typeof(byte[]))
                return "blob";
            // Always "datetime", even when the connection stores ticks; sqlite-net declares
            // "bigint" in that case.
            if (t == typeof(DateTime))
                return "datetime";
            return "varchar";
        }
    }
}
