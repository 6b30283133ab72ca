/*
 * Provides a small JSON model and its conversion to and from System.Text.Json node trees.
 * JsonObject holds string keys compared ordinally, and JsonArray wraps a list. Parsing runs
 * FromString → JsonNode.Parse → FpJsonConvert.FromNode, which turns objects into JsonObject,
 * arrays into JsonArray and scalar values into bool, double or string. Serializing runs
 * ToCompactString → FpJsonConvert.ToNode → ToJsonString. Arrays nested directly inside an array
 * are stored as object[] rather than JsonArray, and ToNode accepts both forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FpJson
{
    /// <summary>
    /// An insertion-ordered, case-sensitive JSON object.
    /// </summary>
    public sealed class JsonObject : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// The ordinal comparer makes keys case-sensitive and culture-independent, so "Id" and "id"
        /// are two separate entries.
        /// </summary>
        private readonly Dictionary<string, object> map = new Dictionary<string, object>(StringComparer.Ordinal);

        public JsonObject() { }

        // package-internal: wrap an existing dictionary (used by FromNode)
        internal JsonObject(Dictionary<string, object> backing) { map = backing ?? new Dictionary<string, object>(StringComparer.Ordinal); }

        /// <summary>
        /// A missing key reads as null, the same as a key stored with a null value; use HasKey to
        /// tell the two apart. The setter adds or overwrites.
        /// </summary>
        public object this[string key] { get => map.TryGetValue(key, out var v) ? v : null; set => map[key] = value; }

        public static JsonObject FromString(string json)
        {
            var node = System.Text.Json.Nodes.JsonNode.Parse(json);
            // When the root is not an object, for example "[1,2]", "5" or "null", the cast yields
            // null and an empty JsonObject is returned. Malformed text throws from JsonNode.Parse.
            return FpJsonConvert.FromNode(node) as JsonObject ?? new JsonObject();
        }

        public void Set(string key, object value) => map[key] = value;
        public bool HasKey(string key) => map.ContainsKey(key);
        public object Get(string key) => map.TryGetValue(key, out var v) ? v : null;
        /// <summary>
        /// A stored value of a different type gives null rather than throwing.
        /// </summary>
        public T Get<T>(string key) where T : class => Get(key) as T;
        public JsonObject GetObject(string key) => Get(key) as JsonObject;
        /// <summary>
        /// Non-string values go through ToString, so a stored bool true comes back as "True".
        /// </summary>
        public string GetString(string key) => Get(key)?.ToString();
        public double GetNumber(string key)
        {
            var v = Get(key);
            if (v == null) return 0;
            // A missing key gives 0. The invariant culture makes a string "1.5" parse with a dot.
            // A non-numeric string throws FormatException.
            return Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
        /// </summary>
        public int GetInt(string key) => (int)GetNumber(key);
        public bool GetBool(string key)
        {
            var v = Get(key);
            if (v is bool b) return b;
            // Strings are accepted as "true" or "false" in any letter case, and numbers count as
            // true when non-zero. Any other string throws FormatException.
            return v != null && Convert.ToBoolean(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public string ToCompactString()
        {
            var node = FpJsonConvert.ToNode(this);
            return node != null ? node.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = false }) : "null";
        }

        public override string ToString() => ToCompactString();

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => map.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => map.GetEnumerator();
    }

    /// <summary>
    /// A JSON array. Reports <c>Count</c>; enumeration yields the items.
    /// </summary>
    public sealed class JsonArray : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public JsonArray() { }
        /// <summary>
        /// The given list is stored as is, not copied, so later changes to it show through this
        /// array.
        /// </summary>
        public JsonArray(List<object> backing) { items = backing ?? new List<object>(); }

        public int Count => items.Count;
        public void Add(object value) => items.Add(value);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>
    /// Converts between System.Text.Json <see cref="JsonNode"/> trees and the
    /// plain dictionary/list tree used by our handlers.
    /// </summary>
    internal static class FpJsonConvert
    {
        /// <summary>Converts a JsonNode tree into our plain tree (JsonObject / JsonArray / primitives).</summary>
        public static object FromNode(JsonNode node)
        {
            if (node == null) return null;
            switch (node)
            {
                case System.Text.Json.Nodes.JsonObject obj:
                    // Properties are rebuilt into an ordinal dictionary and converted recursively.
                    var dict = new Dictionary<string, object>(StringComparer.Ordinal);
                    foreach (var kv in obj)
                        dict[kv.Key] = FromNode(kv.Value);
                    return new JsonObject(dict);
                case System.Text.Json.Nodes.JsonArray arr:
                    var list = new List<object>(arr.Count);
                    foreach (var item in arr)
                    {
                        var converted = FromNode(item);
                        // An array inside an array is flattened to object[]. For example,
                        // [[1,2],3] becomes a JsonArray holding object[]{1.0, 2.0} and 3.0.
                        list.Add(converted is JsonArray nested ? (object)ToObjectArray(nested) : converted);
                    }
                    return new JsonArray(list);
                case System.Text.Json.Nodes.JsonValue v:
                    // The order matters. bool is tried first, then double, so every JSON number
                    // comes back as double: 7 becomes 7.0, and integers above 2^53 lose precision.
                    if (v.TryGetValue<bool>(out var b)) return b;
                    if (v.TryGetValue<double>(out var d)) return d;
                    if (v.TryGetValue<string>(out var s)) return s;
                    // This is the fallback for values that none of the typed reads above accept.
                    // It inspects the underlying JsonElement kind.
                    var element = v.GetValue<JsonElement>();
                    switch (element.ValueKind)
                    {
                        case JsonValueKind.Number: return element.GetDouble();
                        case JsonValueKind.True:   return true;
                        case JsonValueKind.False:  return false;
                        case JsonValueKind.String: return element.GetString();
                        default:                   return element.ToString();
                    }
                default:
                    return null;
            }
        }

        /// <summary>Converts our plain tree into a JsonNode for serialization.</summary>
        public static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null: return null;
                case JsonObject o:
                    var obj = new System.Text.Json.Nodes.JsonObject();
                    foreach (var kv in o)
                        obj[kv.Key] = ToNode(kv.Value);
                    return obj;
                case JsonArray arr:
                    var a = new System.Text.Json.Nodes.JsonArray();
                    foreach (var item in arr)
                        a.Add(ToNode(item));
                    return a;
                // object[] is handled so that the nested arrays produced by FromNode serialize
                // back as JSON arrays.
                case object[] objs:
                    var fromObjs = new System.Text.Json.Nodes.JsonArray();
                    foreach (var item in objs)
                        fromObjs.Add(ToNode(item));
                    return fromObjs;
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                // int and long values built in code stay integers in the output.
                case int i:
                    return JsonValue.Create(i);
                case long l:
                    return JsonValue.Create(l);
                case double dd:
                    return JsonValue.Create(dd);
                default:
                    // Any other type, such as decimal or DateTime, is written as a JSON string of
                    // its ToString text.
                    return JsonValue.Create(value.ToString());
            }
        }

        /// <summary>
        /// Copies the items into a new array, so the result does not share storage with the
        /// JsonArray.
        /// </summary>
        private static object[] ToObjectArray(JsonArray ja)
        {
            var list = new List<object>(ja.Count);
            foreach (var item in ja)
                list.Add(item);
            return list.ToArray();
        }
    }
}
