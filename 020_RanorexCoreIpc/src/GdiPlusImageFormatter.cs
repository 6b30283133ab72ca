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
		/// <summary>
		/// Images larger than this (on their longest side) are down-scaled before
		/// PNG encoding.
		/// </summary>
		public const int MaxEncodedDimension = 1024;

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
				return (T)(object)new Bitmap(image);
			}

			return null;
		}

		private static byte[] EncodeToPng(Image image)
		{
			var maxDim = image.Width > image.Height ? image.Width : image.Height;
			if (maxDim <= MaxEncodedDimension)
			{
				using var ms = new MemoryStream();
				image.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}

			// Draw into a new, smaller bitmap; the caller's image is never modified.
			var scale = (double)MaxEncodedDimension / maxDim;
			var w = Math.Max(1, (int)(image.Width * scale));
			var h = Math.Max(1, (int)(image.Height * scale));
			using var scaled = new Bitmap(w, h);
			using (var g = Graphics.FromImage(scaled))
			{
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				g.DrawImage(image, 0, 0, w, h);
			}
			using var origMs = new MemoryStream();
			scaled.Save(origMs, ImageFormat.Png);
			return origMs.ToArray();
		}
	}
}
