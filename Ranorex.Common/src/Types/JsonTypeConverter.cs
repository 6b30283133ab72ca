using System;
using Newtonsoft.Json;

namespace Ranorex.Common.Types
{
  /// <summary>
  /// Base class for <see cref="JsonConverter"/>s that handle <see cref="IConstrainedValue"/> types.
  /// Simplifies errors by only allowing conversion for the specified type.
  /// Furthermore it provides strictly typed methods for JSON conversion.
  /// </summary>
  /// <typeparam name="T">The actual constrained type.</typeparam>
  /// <typeparam name="TJson">The type used in representation in JSON.</typeparam>
  internal abstract class JsonTypeConverter<T, TJson> : JsonConverter where T : IConstrainedValue<T>
  {
    protected abstract T ToObj(TJson json);

    protected abstract TJson ToJson(T obj);

    public override bool CanConvert(Type objectType)
    {
      // Only the exact type T is handled.
      return objectType == typeof(T);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      // reader.Value is cast, not converted, so the token must already be boxed as TJson. Json.NET
      // reports integers as long, which is why Port's converter uses long.
      var json = (TJson)reader.Value;
      return ToObj(json);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      // A value that is not a T writes nothing.
      if (value is T obj)
        writer.WriteValue(ToJson(obj));
    }
  }
}
