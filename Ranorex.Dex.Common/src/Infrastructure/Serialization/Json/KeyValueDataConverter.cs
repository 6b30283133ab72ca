/*
 * Reads agent metadata JSON either as an object or as an array of Key/Value objects, and always
 * writes an object, so an array read in is written back as an object.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ranorex.Dex.Infrastructure.Serialization.Json
{
	/// <summary>
	/// Key-value data (agent metadata): read from a JSON object or from a list of Key/Value pairs, written as an object.
	/// </summary>
	public sealed class KeyValueDataConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(Dictionary<string, string>);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// JSON null yields a null dictionary, not an empty one.
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var token = JToken.Load(reader);
			var result = new Dictionary<string, string>();
			if (token is JArray pairs)
			{
				foreach (var pair in pairs)
				{
					// A repeated key keeps its last value.
					result[(string)pair["Key"]] = (string)pair["Value"];
				}
			}
			else
			{
				// Any token other than an array is cast to an object; a string or number here
				// throws InvalidCastException.
				foreach (var property in ((JObject)token).Properties())
				{
					result[property.Name] = (string)property.Value;
				}
			}
			return result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			foreach (var pair in (Dictionary<string, string>)value)
			{
				writer.WritePropertyName(pair.Key);
				writer.WriteValue(pair.Value);
			}
			writer.WriteEndObject();
		}
	}
}
