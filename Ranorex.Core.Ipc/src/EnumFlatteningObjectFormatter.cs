/*
 * Substitutes the typeless object formatter so that a boxed enum is written as its underlying
 * integer, while other values and all reads go to the wrapped formatter. An enum therefore comes
 * back as a plain integer. The resolver offers this formatter only for object and returns null
 * otherwise, which lets a composite resolver try the next one.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using System;
using System.Globalization;

namespace Ranorex.Core.Ipc
{
	public class EnumFlatteningObjectFormatter : IMessagePackFormatter<object>
	{
		readonly IMessagePackFormatter<object> inner;

		public EnumFlatteningObjectFormatter(IMessagePackFormatter<object> inner)
		{
			this.inner = inner;
		}

		public void Serialize(ref MessagePackWriter writer, object value, MessagePackSerializerOptions options)
		{
			if (value != null && value.GetType().IsEnum)
			{
				// For example, a byte-backed enum holding 2 becomes a boxed byte 2, so the inner
				// formatter sees an integer rather than the enum.
				var converted = Convert.ChangeType(value,
					Enum.GetUnderlyingType(value.GetType()),
					CultureInfo.InvariantCulture);
				inner.Serialize(ref writer, converted, options);
				return;
			}
			inner.Serialize(ref writer, value, options);
		}

		public object Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			return inner.Deserialize(ref reader, options);
		}
	}

	public class EnumFlatteningResolver : IFormatterResolver
	{
		public static EnumFlatteningResolver Instance = new EnumFlatteningResolver();

		EnumFlatteningObjectFormatter objectFormatter =
			new EnumFlatteningObjectFormatter(TypelessContractlessStandardResolver.Instance.GetFormatterWithVerify<object>());

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			if (typeof(T) == typeof(object))
				return (IMessagePackFormatter<T>)(object)objectFormatter;
			return null;
		}
	}
}
