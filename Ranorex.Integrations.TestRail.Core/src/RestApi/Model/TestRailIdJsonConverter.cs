/*
 * Json.NET converter, attached to TestRailId, that writes ids as their prefixed text such as "C42"
 * and reads them back through TestRailId.Parse.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	using System;

	using JsonConverter = Newtonsoft.Json.JsonConverter;
	using JsonReader = Newtonsoft.Json.JsonReader;
	using JsonSerializer = Newtonsoft.Json.JsonSerializer;
	using JsonWriter = Newtonsoft.Json.JsonWriter;

	public class TestRailIdJsonConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// A value that is not a TestRailId produces no output.
			if (value is TestRailId id)
			{
				writer.WriteValue($@"{id}");
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var id = (string)reader.Value;

			// A null or empty token is returned as read, without parsing.
			if (string.IsNullOrEmpty(id))
			{
				return reader.Value;
			}

			return TestRailId.Parse(id);
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(TestRailId).IsAssignableFrom(objectType);
		}
	}
}
