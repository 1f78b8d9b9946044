// Stand-in for LitJson (the JSON mapper the scripts use for cloud saves): JsonMapper, JsonData, JsonException, handing the work on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using NJ = Newtonsoft.Json;
using NJL = Newtonsoft.Json.Linq;

namespace LitJson
{
    /// <summary>
    /// Maps between JSON text and either typed objects or a JsonData tree. ToObject&lt;T&gt; and
    /// ToJson(object) hand the work to Newtonsoft.Json with fixed settings and a DateTime
    /// converter, wrapping Newtonsoft's errors as JsonException. ToObject(string) reads one
    /// Newtonsoft token and converts it with JsonData.FromToken. JsonData keeps one of three shapes
    /// chosen by its type: a scalar in value, an ordered list, or an insertion-ordered list of key
    /// pairs. Keyed or indexed access and Add turn an untyped instance into an object or array on
    /// first use, and ToJson turns the tree back into Newtonsoft tokens for writing.
    /// </summary>
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonException : ApplicationException
    {
        public JsonException() { }
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>LitJson's mapper: public fields and properties of plain classes, numbers as int/long/double,
    /// DateTime written in the invariant culture's general format, non-ASCII escaped; malformed input or a value
    /// that does not fit its member throws JsonException.</summary>
    public static class JsonMapper
    {
        // LitJson writes DateTime with Convert.ToString(value, InvariantInfo) and reads it back with Convert.ToDateTime.
        class DateTimeConverter : NJ.JsonConverter
        {
            public override bool CanConvert(Type t) { return t == typeof(DateTime) || t == typeof(DateTime?); }
            public override void WriteJson(NJ.JsonWriter w, object value, NJ.JsonSerializer s)
            {
                w.WriteValue(Convert.ToString((DateTime)value, DateTimeFormatInfo.InvariantInfo));
            }
            public override object ReadJson(NJ.JsonReader r, Type t, object existing, NJ.JsonSerializer s)
            {
                if (r.TokenType == NJ.JsonToken.Null)
                {
                    if (t == typeof(DateTime?)) return null;
                    throw new JsonException("Can't assign null to an instance of type DateTime");
                }
                if (r.TokenType != NJ.JsonToken.String) throw new JsonException("Can't assign value '" + r.Value + "' to type DateTime");
                return Convert.ToDateTime((string)r.Value, DateTimeFormatInfo.InvariantInfo);
            }
        }

        // Integral JSON numbers are refused for int members when they carry a fraction, as LitJson does.
        static readonly NJ.JsonSerializerSettings Settings = new NJ.JsonSerializerSettings
        {
            ObjectCreationHandling = NJ.ObjectCreationHandling.Replace,
            DateParseHandling = NJ.DateParseHandling.None,
            FloatParseHandling = NJ.FloatParseHandling.Double,
            StringEscapeHandling = NJ.StringEscapeHandling.EscapeNonAscii,
            MissingMemberHandling = NJ.MissingMemberHandling.Ignore,
            ReferenceLoopHandling = NJ.ReferenceLoopHandling.Error,
            Formatting = NJ.Formatting.None,
            Culture = CultureInfo.InvariantCulture,
            Converters = { new DateTimeConverter() },
        };

        public static string ToJson(object obj)
        {
            if (obj is JsonData jd) return jd.ToJson();
            try { return NJ.JsonConvert.SerializeObject(obj, Settings); }
            catch (Exception e) when (!(e is JsonException)) { throw new JsonException(e.Message, e); }
        }

        public static JsonData ToObject(string json)
        {
            try
            {
                using (var reader = new NJ.JsonTextReader(new StringReader(json ?? string.Empty)) { DateParseHandling = NJ.DateParseHandling.None, FloatParseHandling = NJ.FloatParseHandling.Double })
                {
                    if (!reader.Read()) return null;
                    var token = NJL.JToken.ReadFrom(reader);
                    if (reader.Read()) throw new JsonException("Input doesn't evaluate to proper JSON text");
                    return JsonData.FromToken(token);
                }
            }
            catch (JsonException) { throw; }
            catch (Exception e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
        }

        public static JsonData ToObject(TextReader reader) { return ToObject(reader.ReadToEnd()); }

        public static T ToObject<T>(TextReader reader) { return ToObject<T>(reader.ReadToEnd()); }

        public static T ToObject<T>(string json)
        {
            if (typeof(T) == typeof(JsonData)) return (T)(object)ToObject(json);
            try { return NJ.JsonConvert.DeserializeObject<T>(json ?? string.Empty, Settings); }
            catch (JsonException) { throw; }
            catch (TargetInvocationException e) when (e.InnerException is JsonException) { throw e.InnerException; }
            catch (Exception e) when (e is NJ.JsonException || e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                throw new JsonException(e.Message, e);
            }
        }
    }

    /// <summary>LitJson's generic JSON value: object, array, string, int, long, double or boolean.</summary>
    public class JsonData : IEnumerable
    {
        /// <summary>
        /// Unlike LitJson, whose JsonData also implements IList, IOrderedDictionary and
        /// IEquatable&lt;JsonData&gt;, this class implements only IEnumerable, so casts to those
        /// interfaces fail here.
        /// </summary>
        JsonType type;
        object value;                               // string, int, long, double, bool
        List<JsonData> list;                        // Array
        List<KeyValuePair<string, JsonData>> pairs; // Object, in insertion order

        public JsonData() { }
        public JsonData(bool b) { Set(JsonType.Boolean, b); }
        public JsonData(int i) { Set(JsonType.Int, i); }
        public JsonData(long l) { Set(JsonType.Long, l); }
        public JsonData(double d) { Set(JsonType.Double, d); }
        public JsonData(string s) { Set(JsonType.String, s); }
        public JsonData(object obj)
        {
            switch (obj)
            {
                case null: break;
                case JsonData j: type = j.type; value = j.value; list = j.list; pairs = j.pairs; break;
                case bool b: Set(JsonType.Boolean, b); break;
                case int i: Set(JsonType.Int, i); break;
                case long l: Set(JsonType.Long, l); break;
                case double d: Set(JsonType.Double, d); break;
                case float f: Set(JsonType.Double, (double)f); break;
                case string s: Set(JsonType.String, s); break;
                default: throw new ArgumentException("Unable to wrap the given object with JsonData");
            }
        }

        void Set(JsonType t, object v) { type = t; value = v; list = null; pairs = null; }

        internal static JsonData FromToken(NJL.JToken t)
        {
            switch (t.Type)
            {
                case NJL.JTokenType.Object:
                    var o = new JsonData(); o.SetJsonType(JsonType.Object);
                    foreach (var p in (NJL.JObject)t) o[p.Key] = FromToken(p.Value);
                    return o;
                case NJL.JTokenType.Array:
                    var a = new JsonData(); a.SetJsonType(JsonType.Array);
                    foreach (var e in (NJL.JArray)t) a.Add(FromToken(e));
                    return a;
                case NJL.JTokenType.Integer:
                    var big = ((NJL.JValue)t).Value;
                    if (big is System.Numerics.BigInteger) throw new JsonException("Number out of range: " + t);
                    long l = Convert.ToInt64(big);
                    return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                case NJL.JTokenType.Float: return new JsonData((double)t);
                case NJL.JTokenType.String: return new JsonData((string)t);
                case NJL.JTokenType.Boolean: return new JsonData((bool)t);
                case NJL.JTokenType.Null: return null;
                default: throw new JsonException("Unsupported JSON token " + t.Type);
            }
        }

        NJL.JToken ToToken()
        {
            switch (type)
            {
                case JsonType.Object:
                    var o = new NJL.JObject();
                    foreach (var p in pairs) o[p.Key] = p.Value == null ? NJL.JValue.CreateNull() : p.Value.ToToken();
                    return o;
                case JsonType.Array:
                    var a = new NJL.JArray();
                    foreach (var e in list) a.Add(e == null ? NJL.JValue.CreateNull() : e.ToToken());
                    return a;
                case JsonType.None: return NJL.JValue.CreateNull();
                default: return new NJL.JValue(value);
            }
        }

        public string ToJson()
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new NJ.JsonTextWriter(sw) { StringEscapeHandling = NJ.StringEscapeHandling.EscapeNonAscii, Formatting = NJ.Formatting.None })
                ToToken().WriteTo(w);
            return sw.ToString();
        }

        // ---- type ----
        public JsonType GetJsonType() { return type; }
        public void SetJsonType(JsonType t)
        {
            if (type == t) return;
            type = t; value = null; list = null; pairs = null;
            switch (t)
            {
                case JsonType.Object: pairs = new List<KeyValuePair<string, JsonData>>(); break;
                case JsonType.Array: list = new List<JsonData>(); break;
                case JsonType.String: value = string.Empty; break;
                case JsonType.Int: value = 0; break;
                case JsonType.Long: value = 0L; break;
                case JsonType.Double: value = 0.0; break;
                case JsonType.Boolean: value = false; break;
            }
        }
        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsString { get { return type == JsonType.String; } }
        public bool IsInt { get { return type == JsonType.Int; } }
        public bool IsLong { get { return type == JsonType.Long; } }
        public bool IsDouble { get { return type == JsonType.Double; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }

        void EnsureObject()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Object);
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }
        void EnsureArray()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Array);
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
        }

        // ---- collection ----
        public int Count
        {
            get
            {
                if (type == JsonType.Array) return list.Count;
                if (type == JsonType.Object) return pairs.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get { EnsureObject(); var k = new List<string>(); foreach (var p in pairs) k.Add(p.Key); return k; }
        }

        public bool ContainsKey(string key)
        {
            EnsureObject();
            return pairs.FindIndex(p => p.Key == key) >= 0;
        }

        public JsonData this[string key]
        {
            get
            {
                EnsureObject();
                int i = pairs.FindIndex(p => p.Key == key);
                if (i < 0) throw new KeyNotFoundException("The given key '" + key + "' was not present in the JsonData object.");
                return pairs[i].Value;
            }
            set
            {
                EnsureObject();
                var v = new KeyValuePair<string, JsonData>(key, value);
                int i = pairs.FindIndex(p => p.Key == key);
                if (i < 0) pairs.Add(v); else pairs[i] = v;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return pairs[index].Value;
                EnsureArray(); return list[index];
            }
            set
            {
                if (type == JsonType.Object) { pairs[index] = new KeyValuePair<string, JsonData>(pairs[index].Key, value); return; }
                EnsureArray(); list[index] = value;
            }
        }

        public int Add(object v)
        {
            EnsureArray();
            list.Add(v == null || v is JsonData ? (JsonData)v : new JsonData(v));
            return list.Count - 1;
        }

        public bool Remove(object keyOrItem)
        {
            if (type == JsonType.Object && keyOrItem is string k) return pairs.RemoveAll(p => p.Key == k) > 0;
            EnsureArray();
            return list.Remove(keyOrItem as JsonData);
        }

        public void Clear()
        {
            if (type == JsonType.Object) pairs.Clear();
            else if (type == JsonType.Array) list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            if (type == JsonType.Object) { foreach (var p in pairs) yield return p; }
            else { EnsureArray(); foreach (var e in list) yield return e; }
        }

        // ---- values ----
        public static implicit operator JsonData(bool data) { return new JsonData(data); }
        public static implicit operator JsonData(int data) { return new JsonData(data); }
        public static implicit operator JsonData(long data) { return new JsonData(data); }
        public static implicit operator JsonData(double data) { return new JsonData(data); }
        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public static explicit operator bool(JsonData data)
        {
            if (data.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)data.value;
        }
        public static explicit operator int(JsonData data)
        {
            if (data.type != JsonType.Int && data.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return Convert.ToInt32(data.value);
        }
        public static explicit operator long(JsonData data)
        {
            if (data.type != JsonType.Int && data.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(data.value);
        }
        public static explicit operator double(JsonData data)
        {
            if (data.type != JsonType.Double && data.type != JsonType.Int && data.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return Convert.ToDouble(data.value);
        }
        public static explicit operator float(JsonData data) { return (float)(double)data; }
        public static explicit operator string(JsonData data)
        {
            if (data == null) return null;
            if (data.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data.value;
        }

        public bool Equals(JsonData other)
        {
            if (other == null || other.type != type) return false;
            return ToJson() == other.ToJson();
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.None: return "Uninitialized JsonData";
                case JsonType.Boolean: return (bool)value ? "True" : "False";
                case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
