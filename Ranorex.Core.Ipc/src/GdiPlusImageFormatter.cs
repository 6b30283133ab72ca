/*
 * Encodes any Image as PNG bytes in a MessagePack binary value and decodes them into a new Bitmap
 * cast to T, so the object read back is a Bitmap whatever subtype was written.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Buffers;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Special serializer for <see cref="Image"/> and descendents
	/// </summary>
	public sealed class GdiPlusImageFormatter<T> : IMessagePackFormatter<T> where T : Image
	{
		/// <inheritdoc />
		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			writer.Write(EncodeToPng(value));
		}

		/// <inheritdoc />
		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
				return null;

			if (reader.ReadBytes() is { } bytes)
			{
				using var memoryStream = new MemoryStream(bytes.ToArray());
				using Image image = Image.FromStream(memoryStream);
				// Copying into a new Bitmap lets the stream and the decoded image be disposed
				// here, because GDI+ needs the source stream open for the life of an image loaded
				// from it.
				return (T)(object)new Bitmap(image);
			}

			return null;
		}

		private static byte[] EncodeToPng(Image image)
		{
			using var origMs = new MemoryStream();
			image.Save(origMs, ImageFormat.Png);
			return origMs.ToArray();
		}
	}
}
