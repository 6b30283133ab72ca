using MessagePack;
using MessagePack.Formatters;
using System.Buffers;
using System.Drawing;
using System.IO;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Special serializer for <see cref="Icon"/>
	/// </summary>
	public sealed class IconFormatter : IMessagePackFormatter<Icon>
	{
		/// <inheritdoc />
		public void Serialize(ref MessagePackWriter writer, Icon value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			using (var ms = new MemoryStream())
			{
                // get the Ico stream
                value.Save(ms);

                writer.Write(ms.ToArray());
			}
		}

		/// <inheritdoc />
		public Icon Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
				return null;


			if (reader.ReadBytes() is { } bytes)
			{
				using var memoryStream = new MemoryStream(bytes.ToArray());

				// Initialize the icon with the stream
				return new Icon(memoryStream);
			}

			return null;
		}
	}
}
