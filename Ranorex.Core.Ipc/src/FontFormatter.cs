/*
 * Writes a Font as a five-element array of name, size, style, unit and GDI charset, or nil for
 * null, and builds a new Font from the same fields read back in that order.
 */
using MessagePack;
using MessagePack.Formatters;
using System.Drawing;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Special serializer for <see cref="Font"/>
	/// </summary>
	public sealed class FontFormatter : IMessagePackFormatter<Font>
	{
		/// <inheritdoc />
		public void Serialize(ref MessagePackWriter writer, Font value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			writer.WriteArrayHeader(5);
			writer.Write(value.Name);
			writer.Write(value.Size);
			writer.Write((int)value.Style);
			writer.Write((int)value.Unit);
			writer.Write(value.GdiCharSet);
		}

		/// <inheritdoc />
		public Font Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
				return null;

			// DepthStep counts this nesting level against the depth limit in the security options;
			// the decrement after the reads undoes it.
			options.Security.DepthStep(ref reader);
			reader.ReadArrayHeader();
			var name = reader.ReadString();
			var size = reader.ReadSingle();
			var style = (FontStyle)reader.ReadInt32();
			var unit = (GraphicsUnit)reader.ReadInt32();
			var gdiCharSet = reader.ReadByte();
			reader.Depth--;
			return new Font(name, size, style, unit, gdiCharSet);
		}
	}
}
