using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using StreamJsonRpc;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Provides a <see cref="IJsonRpcMessageFormatter"/> instance appropriate for serializing and deserializing objects
	/// </summary>
	public static class FormatterFactory
	{
		/// <summary>
		/// Returns a new instance of a <see cref="IJsonRpcMessageFormatter"/>
		/// </summary>
		/// <param name="useMessagePack">Whether to use messagepack or json based serializer</param>
		/// <returns>A new instance of an IJsonRpcMessageFormatter</returns>
		public static IJsonRpcMessageFormatter GetFormatter(bool useMessagePack)
		{
			if (useMessagePack)
			{
				var resolver = CreateMessagePackResolver();
				var formatter = new MessagePackFormatter();
				var opts = MessagePackSerializerOptions.Standard.WithResolver(resolver);
				formatter.SetMessagePackSerializerOptions(opts);
				return formatter;
			}

			return new JsonMessageFormatter
			{
				JsonSerializer =
				{
					TypeNameHandling = TypeNameHandling.All,
					TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full,
					ReferenceLoopHandling = ReferenceLoopHandling.Ignore, // set it to ignore in case somewhere there are some cyclic object references to avoid stack overflow
					SerializationBinder = new RanorexSerializationBinder()
				}
			};
		}

		/// <summary>
		/// Creates a new instance of the standard resolver used by the rxcore ipc
		/// </summary>
		/// <returns>an instance of a formatter resolver</returns>
		public static IFormatterResolver CreateMessagePackResolver()
		{
			return CompositeResolver.Create(
				IntPtrResolver.Instance,
				EnumFlatteningResolver.Instance,
				GdiPlusResolver.Instance,
				TypelessContractlessStandardResolver.Instance);
		}

		static readonly MessagePackSerializerOptions ObjectPathOptions = MessagePackSerializerOptions.Standard.WithResolver(CreateMessagePackResolver());
		
		/// <summary>
		/// Serializes a typeless value through the standard resolver used by the IPC,
		/// for round-trip/fidelity tests without a real named-pipe channel.
		/// </summary>
		public static byte[] SerializeObjectForTest(object value)
		{
			return MessagePackSerializer.Serialize<object>(value, ObjectPathOptions);
		}

		/// <summary>
		/// Deserializes a typeless value through the standard resolver used by the IPC,
		/// for round-trip/fidelity tests without a real named-pipe channel.
		/// </summary>
		public static object DeserializeObjectForTest(byte[] bytes)
		{
			return MessagePackSerializer.Deserialize<object>(bytes, ObjectPathOptions);
		}
	}
}
