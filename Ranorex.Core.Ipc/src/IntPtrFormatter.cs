using MessagePack;
using MessagePack.Formatters;
using System;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Serializer for <see cref="nint"/> to <see cref="IntPtr"/>
	/// </summary>
	public class IntPtrFormatter: IMessagePackFormatter<nint>
	{
		/// <inheritdoc />
		public nint Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			return new IntPtr(reader.ReadInt64());
		}

		/// <inheritdoc />
		public void Serialize(ref MessagePackWriter writer, nint value, MessagePackSerializerOptions options)
		{
			writer.WriteInt64((long)value);
		}
	}

	/// <summary>
	/// Serializer for <see cref="nuint"/> to <see cref="UIntPtr"/>
	/// </summary>
	public class UIntPtrFormatter : IMessagePackFormatter<nuint>
	{
		/// <inheritdoc />
		public nuint Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			return new UIntPtr(reader.ReadUInt64());
		}

		/// <inheritdoc />
		public void Serialize(ref MessagePackWriter writer, nuint value, MessagePackSerializerOptions options)
		{
			writer.WriteInt64((long)(ulong)value);
		}
	}
}
