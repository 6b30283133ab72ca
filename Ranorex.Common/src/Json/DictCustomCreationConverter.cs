/*
 * Reads arbitrary JSON into plain .NET objects: objects become Dictionary<string, object>, arrays
 * become object[], and scalars stay as the reader's values. ReadJson hands off to ReadValue, which
 * dispatches on the current token and recurses through ReadObject and ReadArray. Each of these
 * stops on the closing token of what it consumed, so the caller's next Read moves past it.
 * Comments are skipped at every level, and input that ends before a closing token throws
 * JsonSerializationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Ranorex.Common.Json
{
    /// <summary>
    /// Converter to convert JSON strings into dictionaries. Pass as an argument to the JsonConverter property 
    /// in a data transfer object (DTO) like this: 
    /// [JsonProperty(PropertyName="params", ItemConverterType = typeof(DictCustomCreationConverter))]
    /// </summary>
    public class DictCustomCreationConverter : CustomCreationConverter<IDictionary<string, object>>
    {
        public override IDictionary<string, object> Create(Type objectType)
        {
            return new Dictionary<string, object>();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, object>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return this.ReadValue(reader);
        }

        private object ReadValue(JsonReader reader)
        {
            // Skips leading comments; input that ends inside them throws.
            while (reader.TokenType == JsonToken.Comment)
            {
                if (!reader.Read())
                    throw new JsonSerializationException(Localization.UnexpectedTokenWhileReadingDict);
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    return this.ReadObject(reader);

                case JsonToken.StartArray:
                    return this.ReadArray(reader);

                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                case JsonToken.Boolean:
                case JsonToken.Undefined:
                case JsonToken.Null:
                case JsonToken.Date:
                case JsonToken.Bytes:
                    // Scalars are returned as the boxed value the reader holds; Null and Undefined
                    // give null.
                    return reader.Value;

                default:
                    // Tokens that cannot start a value, such as a stray PropertyName or EndArray,
                    // throw.
                    throw new JsonSerializationException(string.Format(Localization.UnexpectedTokenWhileReadingDict1A, reader.TokenType));
            }
        }

        private object ReadArray(JsonReader reader)
        {
            IList<object> list = new List<object>();

            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Comment:
                        break;
                    // Case order does not affect matching, so EndArray is still caught below
                    // despite following default.
                    default:
                        var v = this.ReadValue(reader);

                        list.Add(v);
                        break;
                    case JsonToken.EndArray:
                        // Returns object[], e.g. [1,[2]] gives an array whose second element is
                        // itself an object[].
                        return list.ToArray();
                }
            }

            throw new JsonSerializationException(Localization.UnexpectedEndWhileReadingDict);
        }

        private object ReadObject(JsonReader reader)
        {
            var dictionary = new Dictionary<string, object>();

            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = reader.Value.ToString();

                        if (!reader.Read())
                            throw new JsonSerializationException(Localization.UnexpectedEndWhileReadingDict);

                        var v = this.ReadValue(reader);

                        // The indexer overwrites, so a repeated key keeps its last value, e.g.
                        // {"a":1,"a":2} yields a = 2.
                        dictionary[propertyName] = v;
                        break;
                    case JsonToken.EndObject:
                        return dictionary;
                    case JsonToken.Comment:
                        // With no default case, any other token is ignored.
                        break;
                }
            }

            throw new JsonSerializationException(Localization.UnexpectedEndWhileReadingDict);
        }
    }
}
