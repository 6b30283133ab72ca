/*
 * Chooses formatters for System.Drawing types: exact type matches for Font and Icon, and any type
 * assignable to Image gets a GdiPlusImageFormatter closed over that exact type. Other types yield
 * null, so a composite resolver falls through to the next resolver.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Collections.Concurrent;
using System.Drawing;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Resolver for special GdiPlus objects which are more difficult to serialize than simpler classes
	/// </summary>
	public sealed class GdiPlusResolver: IFormatterResolver
	{
		/// <summary>
		/// Default instance of <see cref="GdiPlusResolver"/>
		/// </summary>
		public static readonly GdiPlusResolver Instance = new GdiPlusResolver();

		private readonly IMessagePackFormatter<Font> fontFormatter = new FontFormatter();
		private readonly IMessagePackFormatter<Icon> iconFormatter = new IconFormatter();
		private readonly ConcurrentDictionary<Type, object> imageFormatters = new ConcurrentDictionary<Type, object>();

		/// <inheritdoc />
		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			Type type = typeof(T);
			if (type == typeof(Font))
			{
				return (IMessagePackFormatter<T>)this.fontFormatter;
			}
			else if (type == typeof(Icon))
			{
				return (IMessagePackFormatter<T>)this.iconFormatter;
			}
			else if (typeof(Image).IsAssignableFrom(type))
			{
				// The generic formatter is built by reflection once per concrete image type, such
				// as Bitmap, and then reused from the concurrent cache.
				return (IMessagePackFormatter<T>)this.imageFormatters.GetOrAdd(type, t =>
					Activator.CreateInstance(typeof(GdiPlusImageFormatter<>).MakeGenericType(t)));
			}
			return null;
		}
	}
}
