// Stand-in for LitJson's JsonData: a JSON value read without a target type (object, array, string,
// int, long, double, bool or null), with LitJson's strict casts and its ordered object keys.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
    public class JsonData
    {
        internal enum Kind { None, Object, Array, String, Int, Long, Double, Boolean }

        internal Kind kind;
        internal object value;
        internal Dictionary<string, JsonData> obj;
        internal List<string> keys;
        internal List<JsonData> list;

        public JsonData()
        {
        }

        internal JsonData(Kind kind, object value)
        {
            this.kind = kind;
            this.value = value;
        }

        public bool IsString => kind == Kind.String;
        public bool IsInt => kind == Kind.Int;
        public bool IsLong => kind == Kind.Long;
        public bool IsDouble => kind == Kind.Double;
        public bool IsBoolean => kind == Kind.Boolean;

        /// <summary>The keys of an object, in the order read; an empty JsonData becomes an object.</summary>
        public ICollection<string> Keys
        {
            get
            {
                EnsureObject();
                return keys.AsReadOnly();
            }
        }

        public int Count
        {
            get
            {
                if (kind == Kind.Array) return list.Count;
                if (kind == Kind.Object) return keys.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public JsonData this[string key]
        {
            get
            {
                EnsureObject();
                return obj[key];
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (kind == Kind.Object) return obj[keys[index]];
                EnsureList();
                return list[index];
            }
        }

        public string ToJson()
        {
            return ToJson(false);
        }

        public string ToJson(bool pretty)
        {
            var writer = new JsonWriter(pretty);
            JsonMapper.WriteData(this, writer.Inner);
            return writer.ToString();
        }

        public static explicit operator string(JsonData data)
        {
            // A null JsonData throws InvalidCastException in this stub, while LitJson's casts read
            // the kind without a null check and throw NullReferenceException; the int, long,
            // double and bool casts below do the same.
            if (data == null || data.kind != Kind.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data.value;
        }

        public static explicit operator int(JsonData data)
        {
            if (data == null || data.kind != Kind.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)data.value;
        }

        public static explicit operator long(JsonData data)
        {
            if (data == null || (data.kind != Kind.Long && data.kind != Kind.Int)) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(data.value);
        }

        public static explicit operator double(JsonData data)
        {
            if (data == null || data.kind != Kind.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return (double)data.value;
        }

        public static explicit operator bool(JsonData data)
        {
            if (data == null || data.kind != Kind.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)data.value;
        }

        public override string ToString()
        {
            switch (kind)
            {
                case Kind.Object: return "JsonData object";
                case Kind.Array: return "JsonData array";
                // An empty JsonData gives an empty string in this stub, unlike LitJson, which
                // returns "Uninitialized JsonData". Numbers are formatted here with the invariant
                // culture, where LitJson's ToString uses the current culture.
                case Kind.None: return "";
                case Kind.Boolean: return (bool)value ? "True" : "False";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private void EnsureObject()
        {
            if (kind == Kind.Object) return;
            if (kind != Kind.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            kind = Kind.Object;
            obj = new Dictionary<string, JsonData>();
            keys = new List<string>();
        }

        private void EnsureList()
        {
            if (kind == Kind.Array) return;
            if (kind != Kind.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            kind = Kind.Array;
            list = new List<JsonData>();
        }
    }
}
