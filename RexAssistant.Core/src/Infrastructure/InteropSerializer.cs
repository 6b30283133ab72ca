using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace RexAssistant.Core.Infrastructure
{
    /// <summary>
    /// Centralized serializer for interop messages between C# and JavaScript.
    /// Ensures consistent camelCase conventions for all serialization operations.
    /// </summary>
    public static class InteropSerializer
    {
        /// <summary>
        /// Serializer settings configured for JavaScript interop.
        /// - Uses camelCase for all property names
        /// - Converts enums to camelCase strings
        /// - Ignores null values
        /// </summary>
        private static readonly JsonSerializerSettings InteropSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Converters = { new StringEnumConverter(new CamelCaseNamingStrategy(), allowIntegerValues: true) },
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None // Compact JSON for WebView2
        };

        /// <summary>
        /// Serializes an object for interop with JavaScript.
        /// Uses camelCase property names and camelCase enum strings.
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <returns>JSON string with camelCase conventions</returns>
        public static string SerializeForInterop(object obj)
        {
            // Null is rejected instead of being serialized to the JSON literal null.
            if (obj == null)
            {
                throw new System.ArgumentNullException(nameof(obj));
            }

            // Enums become camelCase strings, e.g. ChatMessageRole.Assistant becomes "assistant".
            // Null properties are left out entirely, not written as null.
            return JsonConvert.SerializeObject(obj, InteropSettings);
        }

        /// <summary>
        /// Deserializes JSON from JavaScript to strongly-typed C# object.
        /// Uses camelCase property names and camelCase enum strings.
        /// </summary>
        /// <typeparam name="T">Expected object type</typeparam>
        /// <param name="json">JSON string from JavaScript</param>
        /// <returns>Deserialized object</returns>
        public static T DeserializeFromInterop<T>(string json)
        {
            // Only null and "" are rejected here; a whitespace string goes on to Json.NET.
            if (string.IsNullOrEmpty(json))
            {
                throw new System.ArgumentException("JSON string cannot be null or empty.", nameof(json));
            }

            // With allowIntegerValues true, numeric enum values such as 1 also deserialize. JSON
            // "null" yields default(T).
            return JsonConvert.DeserializeObject<T>(json, InteropSettings);
        }
    }
}
