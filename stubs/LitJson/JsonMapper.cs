// Stand-in for LitJson's JsonMapper (the Unity fork the project was written with: [Ignore], ToPrettyJson,
// RegisterCreator). JSON text is read and written by Newtonsoft.Json; the mapping follows LitJson's rules:
// public instance fields and public properties with a setter, by exact name, members the JSON lacks keep their
// value, JSON members the type lacks are skipped, enums as their numbers, custom exporters/importers/creators
// first. Properties without a setter are written as LitJson writes them (an anonymous object has only those),
// but not a value type's (a Unity value type's computed properties such as Vector3.normalized would never end).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonMapper
    {
        private const int MaxDepth = 100;
        private static readonly Dictionary<Type, Action<object, JsonWriter>> exporters = new Dictionary<Type, Action<object, JsonWriter>>();
        private static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> importers = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
        private static readonly Dictionary<Type, Func<object>> creators = new Dictionary<Type, Func<object>>();

        public static void RegisterExporter<T>(ExporterFunc<T> exporter)
        {
            exporters[typeof(T)] = (obj, writer) => exporter((T)obj, writer);
        }

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            if (!importers.TryGetValue(typeof(TJson), out var byTarget))
                importers[typeof(TJson)] = byTarget = new Dictionary<Type, Func<object, object>>();
            byTarget[typeof(TValue)] = input => importer((TJson)input);
        }

        /// <summary>Makes the instances of T that reading fills (for a type without a parameterless constructor).</summary>
        public static void RegisterCreator<T>(Func<T> creator)
        {
            creators[typeof(T)] = () => creator();
        }

        public static string ToJson(object obj)
        {
            return Write(obj, false);
        }

        public static string ToPrettyJson(object obj)
        {
            return Write(obj, true);
        }

        public static JsonData ToObject(string json)
        {
            return Parse(json);
        }

        public static T ToObject<T>(string json)
        {
            return (T)Import(Parse(json), typeof(T));
        }

        // ---- writing ----

        private static string Write(object obj, bool pretty)
        {
            var writer = new JsonWriter(pretty);
            WriteValue(obj, writer, 0);
            return writer.ToString();
        }

        private static void WriteValue(object obj, JsonWriter writer, int depth)
        {
            if (depth > MaxDepth)
                throw new JsonException("Max allowed object depth reached while trying to export from type " + obj?.GetType());
            var w = writer.Inner;
            switch (obj)
            {
                case null: w.WriteNull(); return;
                case JsonData data: WriteData(data, w); return;
                case string s: w.WriteValue(s); return;
                case bool b: w.WriteValue(b); return;
                case int i: w.WriteValue(i); return;
                case long l: w.WriteValue(l); return;
                case double d: w.WriteValue(d); return;
                case float f: w.WriteValue(f); return;
            }
            var type = obj.GetType();
            if (exporters.TryGetValue(type, out var exporter))
            {
                exporter(obj, writer);
                return;
            }
            if (type.IsEnum)
            {
                w.WriteValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            switch (obj)
            {
                case char c: w.WriteValue(c.ToString()); return;
                case DateTime dt: w.WriteValue(dt.ToString("s", CultureInfo.InvariantCulture)); return;
                case decimal m: w.WriteValue(m); return;
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                case uint _:
                    w.WriteValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture)); return;
                case ulong u: w.WriteValue(u); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in dict)
                    {
                        w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                        WriteValue(e.Value, writer, depth + 1);
                    }
                    w.WriteEndObject();
                    return;
                case IList items:
                    w.WriteStartArray();
                    foreach (var item in items) WriteValue(item, writer, depth + 1);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            foreach (var m in Members(type, true))
            {
                w.WritePropertyName(m.Name);
                WriteValue(m is PropertyInfo p ? p.GetValue(obj, null) : ((FieldInfo)m).GetValue(obj), writer, depth + 1);
            }
            w.WriteEndObject();
        }

        internal static void WriteData(JsonData data, JsonTextWriter w)
        {
            if (data == null || data.kind == JsonData.Kind.None)
            {
                w.WriteNull();
                return;
            }
            switch (data.kind)
            {
                case JsonData.Kind.Object:
                    w.WriteStartObject();
                    foreach (var key in data.keys)
                    {
                        w.WritePropertyName(key);
                        WriteData(data.obj[key], w);
                    }
                    w.WriteEndObject();
                    break;
                case JsonData.Kind.Array:
                    w.WriteStartArray();
                    foreach (var item in data.list) WriteData(item, w);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteValue(data.value);
                    break;
            }
        }

        /// <summary>The members LitJson maps: public properties (with a setter, unless writing a class), then public fields; none marked [Ignore].</summary>
        private static IEnumerable<MemberInfo> Members(Type type, bool writing = false)
        {
            var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && (p.CanWrite || writing && !type.IsValueType) && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null);
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            return props.Cast<MemberInfo>().Concat(fields).Where(m => !m.IsDefined(typeof(IgnoreAttribute), true));
        }

        // ---- reading ----

        private static JsonData Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json ?? ""))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
            })
            {
                try
                {
                    if (!reader.Read()) return null;
                    var data = ReadData(reader);
                    if (reader.Read()) throw new JsonException("Extra text after the JSON value");
                    return data;
                }
                catch (JsonReaderException e)
                {
                    throw new JsonException("Invalid JSON: " + e.Message, e);
                }
            }
        }

        private static JsonData ReadData(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JsonData();
                    obj.kind = JsonData.Kind.Object;
                    obj.obj = new Dictionary<string, JsonData>();
                    obj.keys = new List<string>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        var key = (string)reader.Value;
                        reader.Read();
                        if (!obj.obj.ContainsKey(key)) obj.keys.Add(key);
                        obj.obj[key] = ReadData(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var arr = new JsonData();
                    arr.kind = JsonData.Kind.Array;
                    arr.list = new List<JsonData>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray) arr.list.Add(ReadData(reader));
                    return arr;
                case JsonToken.String: return new JsonData(JsonData.Kind.String, (string)reader.Value);
                case JsonToken.Boolean: return new JsonData(JsonData.Kind.Boolean, (bool)reader.Value);
                case JsonToken.Float: return new JsonData(JsonData.Kind.Double, Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.Integer:
                    var n = Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
                    return n >= int.MinValue && n <= int.MaxValue ? new JsonData(JsonData.Kind.Int, (int)n) : new JsonData(JsonData.Kind.Long, n);
                case JsonToken.Null: return null;
                default: throw new JsonException("Unexpected JSON token " + reader.TokenType);
            }
        }

        private static object Import(JsonData data, Type type)
        {
            if (type == typeof(JsonData)) return data;
            var underlying = Nullable.GetUnderlyingType(type);
            if (data == null)
            {
                if (type.IsValueType && underlying == null)
                    throw new JsonException("Can't assign null to an instance of type " + type);
                return null;
            }
            type = underlying ?? type;
            switch (data.kind)
            {
                case JsonData.Kind.Array: return ImportArray(data, type);
                case JsonData.Kind.Object: return ImportObject(data, type);
            }
            var value = data.value;
            if (importers.TryGetValue(value.GetType(), out var byTarget) && byTarget.TryGetValue(type, out var importer))
                return importer(value);
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum && data.kind != JsonData.Kind.String && data.kind != JsonData.Kind.Boolean)
                return Enum.ToObject(type, value);
            try
            {
                if (value is string s)
                {
                    if (type == typeof(char) && s.Length == 1) return s[0];
                    if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
                }
                else if (value is IConvertible && type.IsPrimitive && type != typeof(bool) && type != typeof(char)
                    && data.kind != JsonData.Kind.Boolean || type == typeof(decimal))
                {
                    // Any JSON number converts here to any numeric type, with a double rounded by
                    // Convert (3.7 read into an int gives 4). LitJson converts only through its
                    // table of base importers, which has no double-to-int entry, so it throws
                    // JsonException for such a value.
                    return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
            }
            catch (OverflowException e)
            {
                throw new JsonException("Can't assign value '" + value + "' to type " + type, e);
            }
            throw new JsonException("Can't assign value '" + value + "' (type " + value.GetType() + ") to type " + type);
        }

        private static object ImportArray(JsonData data, Type type)
        {
            if (type == typeof(object)) return data;
            if (type.IsArray)
            {
                var elem = type.GetElementType();
                var array = Array.CreateInstance(elem, data.list.Count);
                for (int i = 0; i < data.list.Count; i++) array.SetValue(Import(data.list[i], elem), i);
                return array;
            }
            if (!typeof(IList).IsAssignableFrom(type))
                throw new JsonException("Type " + type + " can't act as an array");
            var list = (IList)Create(type);
            var itemType = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0] ?? typeof(object);
            foreach (var item in data.list) list.Add(Import(item, itemType));
            return list;
        }

        private static object ImportObject(JsonData data, Type type)
        {
            if (type == typeof(object)) return data;
            var instance = Create(type);
            if (instance is IDictionary dict)
            {
                var args = type.GetInterfaces().Concat(new[] { type })
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))?.GetGenericArguments();
                var keyType = args?[0] ?? typeof(string);
                var valueType = args?[1] ?? typeof(object);
                foreach (var key in data.keys)
                {
                    object k = keyType.IsEnum ? Enum.Parse(keyType, key) : Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
                    dict[k] = Import(data.obj[key], valueType);
                }
                return dict;
            }
            var members = Members(type).GroupBy(m => m.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (var key in data.keys)
            {
                if (!members.TryGetValue(key, out var member)) continue;
                if (member is PropertyInfo p) p.SetValue(instance, Import(data.obj[key], p.PropertyType), null);
                else
                {
                    var f = (FieldInfo)member;
                    f.SetValue(instance, Import(data.obj[key], f.FieldType));
                }
            }
            return instance;
        }

        private static object Create(Type type)
        {
            if (creators.TryGetValue(type, out var creator)) return creator();
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (MissingMethodException e)
            {
                throw new JsonException("Type " + type + " has no parameterless constructor", e);
            }
        }
    }
}
