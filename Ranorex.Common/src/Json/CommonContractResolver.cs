/*
 * Makes Json.NET treat Opt<T> as its inner value: a present Opt<T> is written as that value, and
 * read values are wrapped with Opt.From. ResolveContractConverter builds a closed OptConverter<T>
 * for each Opt<> type by reflection. CreateProperty attaches a ShouldSerialize check to every
 * Opt<> property, so empty ones are left out along with their property name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Ranorex.Common.Types;
using System;
using System.Reflection;

namespace Ranorex.Common.Json
{
    public class CommonContractResolver : DefaultContractResolver
    {
        // Custom converter if the type is Opt<>
        private class OptConverter<T> : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Opt<T>);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Reads the current token as T and wraps the result with Opt.From.
                return Opt.From(serializer.Deserialize<T>(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var v = (Opt<T>)value;
                // An empty Opt writes nothing here; for properties, CreateProperty has already
                // skipped it, so no property name is left without a value.
                if (v.HasValue)
                    serializer.Serialize(writer, v.Value);
            }
        }

        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Opt<>)) {
                // Closes the generic converter over the Opt<>'s type argument, e.g. Opt<int> gives
                // OptConverter<int>, whose CanConvert matches exactly that type; a new converter
                // is built on each call.
                JsonConverter converter = (JsonConverter)Activator.CreateInstance(
                    typeof(OptConverter<>)
                    .MakeGenericType(objectType.GenericTypeArguments));
                return converter;
            }

            return base.ResolveContractConverter(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // should skip property if type is Opt<> and has no value
            var type = property.PropertyType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Opt<>))
                property.ShouldSerialize = instance =>
                {
                    // Looks the property up by its member name, which stays the same whatever
                    // JSON name the property is given.
                    var prop = instance.GetType().GetProperty(property.UnderlyingName);
                    // Reads the current Opt value by reflection, since the check only receives the
                    // owning object.
                    var opt = prop.GetValue(instance, null);
                    // Use HasValue property to check for set value
                    var hasValue = opt.GetType().GetProperty(nameof(Opt<object>.HasValue)).GetValue(opt, null);
                    return (bool)hasValue;
                };

            return property;
        }
    }
}
