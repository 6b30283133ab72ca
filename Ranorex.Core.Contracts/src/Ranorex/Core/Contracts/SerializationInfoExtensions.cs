/*
 * Reads values out of a SerializationInfo and unwraps them when the stored object is a Json.NET
 * token rather than the requested type. Get first swaps a JValue for its inner primitive, then
 * converts a JObject with ToObject. It prefers the type named by the token's "$type" property when
 * KnownTypesResolver finds one. The JValue and JObject checks also match by type name and call
 * through reflection, so tokens whose type only shares those names are handled too. Found methods
 * are cached in static fields after the first lookup.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Ranorex.Core.Contracts
{
	internal static class SerializationInfoExtensions
	{
		private static MethodInfo toObjectMethod;
		private static MethodInfo getPropertyMethod;

		// Safely gets handled value from SerializationInfo
		public static T Get<T>(this SerializationInfo info, string name)
		{
			// The cast to T runs before either unwrap step, so the stored object must already be
			// castable to T.
			return FromJObject(FromJValue((T)info.GetValue(name, typeof(T))));
		}

		private static T FromJValue<T>(T value)
		{
			if (value is JValue)
				return (T)((JValue)(object)value).Value;

			var type = value?.GetType();
			if (type?.Name == "JValue")
				return (T)type.GetProperty("Value").GetValue(value);

			return value;
		}

		private static T FromJObject<T>(T value)
		{
			if (value is JObject)
				return ((JObject)(object)value).ToObject<T>();

			if (value?.GetType()?.Name == "JObject")
			{
				var toObjectMethodInfo = GetToObjectMethod(value);

				// Json has saved type information, use this type instead of generic one
				var valueType = GetFullTypeName(value);
				if (valueType != null)
				{
					var type = KnownTypesResolver.FindType(valueType);
					if (type != null)
						return (T)toObjectMethodInfo?.Invoke(value, new Type[] { type });
				}

				return (T)toObjectMethodInfo?.Invoke(value, new Type[] { typeof(T) });
			}

			return value;
		}

		private static MethodInfo GetToObjectMethod<T>(T value)
		{
			if (toObjectMethod != null)
				return toObjectMethod;

			foreach (var method in value.GetType().GetMethods().Where(m => m.Name == "ToObject" && !m.IsGenericMethod))
			{
				var parametersInfo = method.GetParameters();
				if (parametersInfo.Length == 1 && parametersInfo[0].ParameterType == typeof(Type))
				{
					toObjectMethod = method;
					return toObjectMethod;
				}
			}

			return null;
		}

		private static string GetFullTypeName<T>(T value)
		{
			try
			{
				if (getPropertyMethod == null)
				{
					GetPropertyMethod(value);
				}

				// A missing "$type" property or any reflection error lands in the catch and yields
				// null, so the caller falls back to T.
				var property = getPropertyMethod.Invoke(value, new[] { "$type" });
				return property.GetType().GetProperty("Value")
					.GetValue(property, null).ToString();
			}
			catch { }

			return null;
		}

		private static void GetPropertyMethod<T>(T value)
		{
			foreach (var method in value.GetType().GetMethods().Where(m => m.Name == "Property" && !m.IsGenericMethod))
			{
				var parametersInfo = method.GetParameters();
				if (parametersInfo.Length == 1 && parametersInfo[0].ParameterType == typeof(string))
				{
					getPropertyMethod = method;
				}
			}
		}
	}
}
