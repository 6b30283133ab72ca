/*
 * Supplies formatters that carry nint and nuint through 64-bit integers, independent of the
 * pointer size of the writing process; other types get null.
 */
using MessagePack;
using MessagePack.Formatters;
using System;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Resolver handling <see cref="IntPtr"/>
	/// </summary>
	public class IntPtrResolver : IFormatterResolver
	{
		/// <summary>
		/// Default instance of <see cref="IntPtrResolver"/>
		/// </summary>
		public static IntPtrResolver Instance = new IntPtrResolver();

		IntPtrFormatter intPtrFormatter = new IntPtrFormatter();
		UIntPtrFormatter uintPtrFormatter = new UIntPtrFormatter();

		/// <inheritdoc />
		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			if (typeof(T) == typeof(nint))
				return (IMessagePackFormatter<T>)Instance.intPtrFormatter;
			if (typeof(T) == typeof(nuint))
				return (IMessagePackFormatter<T>)Instance.uintPtrFormatter;
			return null;
		}
	}
}
