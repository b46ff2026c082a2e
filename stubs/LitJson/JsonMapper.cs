// Stand-in for LitJson (JsonMapper, JsonData): JSON text to objects and back, the parsing handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public static class JsonMapper
    {
        // (type read from the text, wanted type) -> conversion; the text gives int, long, double, string or bool
        static readonly ConcurrentDictionary<(Type, Type), Func<object, object>> importers = new ConcurrentDictionary<(Type, Type), Func<object, object>>();
        static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            importers[(typeof(TJson), typeof(TValue))] = v => importer((TJson)v);
        }

        public static T ToObject<T>(string json)
        {
            using (var doc = JsonDocument.Parse(json, readOptions))
                return (T)Read(doc.RootElement, typeof(T));
        }

        public static JsonData ToObject(string json)
        {
            using (var doc = JsonDocument.Parse(json, readOptions))
                return JsonData.From(doc.RootElement);
        }

        public static string ToJson(object obj)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
                Write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        internal static object ReadScalar(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return i;
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                default: return null;
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(JsonData)) return JsonData.From(e);
            switch (e.ValueKind)
            {
                case JsonValueKind.Array: return t == typeof(object) ? JsonData.From(e) : ReadArray(e, t);
                case JsonValueKind.Object: return t == typeof(object) ? JsonData.From(e) : ReadObject(e, t);
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            }
            return Import(ReadScalar(e), Nullable.GetUnderlyingType(t) ?? t);
        }

        static object Import(object value, Type t)
        {
            Type vt = value.GetType();
            if (t.IsAssignableFrom(vt)) return value;
            if (importers.TryGetValue((vt, t), out var direct)) return direct(value);
            // two registered steps, e.g. double -> float -> int
            foreach (var kv in importers)
                if (kv.Key.Item1 == vt && importers.TryGetValue((kv.Key.Item2, t), out var second))
                    return second(kv.Value(value));
            if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
            // Numbers are converted here between any numeric types, and a double bound for an
            // integer type is truncated toward zero (2.9 becomes 2); LitJson throws a
            // JsonException when none of its importers covers the pair, as for a double read into
            // an int.
            if (IsNumber(vt) && IsNumber(t))
            {
                if (value is double d && t != typeof(float) && t != typeof(decimal)) value = Math.Truncate(d);
                return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            // LitJson reports a value it can't assign with a JsonException, not an
            // InvalidCastException.
            throw new InvalidCastException("LitJson: can't import a " + vt.Name + " into a " + t.Name);
        }

        static bool IsNumber(Type t)
        {
            return t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(decimal);
        }

        // interfaces (IList<T>, IDictionary<K,V> ...) are filled as List<T> / Dictionary<K,V>
        static Type Concrete(Type t)
        {
            if (!t.IsInterface) return t;
            var args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object) };
            return args.Length == 2 ? typeof(Dictionary<,>).MakeGenericType(args) : typeof(List<>).MakeGenericType(args);
        }

        static object ReadArray(JsonElement e, Type t)
        {
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var arr = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (var item in e.EnumerateArray()) arr.SetValue(Read(item, et), i++);
                return arr;
            }
            t = Concrete(t);
            if (!typeof(IList).IsAssignableFrom(t)) throw new InvalidCastException("LitJson: can't read an array into a " + t.Name);
            var list = (IList)Activator.CreateInstance(t);
            Type itemType = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
            foreach (var item in e.EnumerateArray()) list.Add(Read(item, itemType));
            return list;
        }

        static object ReadObject(JsonElement e, Type t)
        {
            t = Concrete(t);
            object inst = Activator.CreateInstance(t);
            if (inst is IDictionary dict)
            {
                var args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
                foreach (var p in e.EnumerateObject())
                {
                    object key = args[0] == typeof(string) || args[0] == typeof(object) ? p.Name
                        : args[0].IsEnum ? Enum.Parse(args[0], p.Name)
                        : Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
                    dict[key] = Read(p.Value, args[1]);
                }
                return dict;
            }
            foreach (var p in e.EnumerateObject())
            {
                FieldInfo f = t.GetField(p.Name, Members);
                if (f != null && !f.IsInitOnly && !f.IsLiteral)
                {
                    f.SetValue(inst, Read(p.Value, f.FieldType));
                    continue;
                }
                PropertyInfo pr = t.GetProperty(p.Name, Members);
                if (pr != null && pr.SetMethod != null && pr.SetMethod.IsPublic && pr.GetIndexParameters().Length == 0)
                    pr.SetValue(inst, Read(p.Value, pr.PropertyType));
                // members the class doesn't have are skipped, as LitJson does
            }
            return inst;
        }

        internal static void Write(Utf8JsonWriter w, object obj)
        {
            switch (obj)
            {
                case null: w.WriteNullValue(); return;
                case JsonData d: d.Write(w); return;
                case string s: w.WriteStringValue(s); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case decimal m: w.WriteNumberValue(m); return;
                case ulong u: w.WriteNumberValue(u); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en, CultureInfo.InvariantCulture)); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    return;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object item in list) Write(w, item);
                    w.WriteEndArray();
                    return;
            }
            if (IsNumber(obj.GetType()))
            {
                w.WriteNumberValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            // an object: its public fields and the public properties that can be both read and set
            w.WriteStartObject();
            Type t = obj.GetType();
            foreach (FieldInfo f in t.GetFields(Members))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(obj));
            }
            foreach (PropertyInfo p in t.GetProperties(Members))
            {
                if (p.GetIndexParameters().Length > 0 || p.GetMethod == null || !p.GetMethod.IsPublic || p.SetMethod == null || !p.SetMethod.IsPublic) continue;
                w.WritePropertyName(p.Name);
                Write(w, p.GetValue(obj));
            }
            w.WriteEndObject();
        }
    }

    // A parsed JSON value: string, int, long, double, bool, array (List) or object (Dictionary, in text order).
    public class JsonData
    {
        object value;

        public JsonData(object value) { this.value = value; }

        internal static JsonData From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new Dictionary<string, JsonData>();
                    foreach (var p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
                    return new JsonData(obj);
                case JsonValueKind.Array:
                    var arr = new List<JsonData>();
                    foreach (var item in e.EnumerateArray()) arr.Add(From(item));
                    return new JsonData(arr);
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return null;
                default:
                    return new JsonData(JsonMapper.ReadScalar(e));
            }
        }

        Dictionary<string, JsonData> Object
        {
            get
            {
                if (value == null) value = new Dictionary<string, JsonData>();
                return value as Dictionary<string, JsonData> ?? throw new InvalidOperationException("JsonData is not an object");
            }
        }

        // a name the object doesn't have answers null
        public JsonData this[string prop_name]
        {
            // LitJson's indexer throws a KeyNotFoundException for a missing name; this stub
            // answers null instead.
            get { return Object.TryGetValue(prop_name, out var v) ? v : null; }
            set { Object[prop_name] = value; }
        }

        public string ToJson()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
                Write(w);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        internal void Write(Utf8JsonWriter w)
        {
            JsonMapper.Write(w, value);
        }

        // strings and numbers as their text; arrays and objects as JSON
        public override string ToString()
        {
            if (value is string s) return s;
            // LitJson's ToString gives the words "JsonData array" and "JsonData object" for these,
            // not their JSON text.
            if (value is IEnumerable) return ToJson();
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
        }
    }
}
