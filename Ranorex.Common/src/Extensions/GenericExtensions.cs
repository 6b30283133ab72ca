using System;
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Common.Extensions
{
	/// <summary>
	/// Generic extension methods.
	/// </summary>
	public static class GenericExtensions
	{
		/// <summary>
		/// Converts the given generic instance <paramref name="source"/> to a single element sequence containing just this instance.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="source">The source instance.</param>
		/// <returns>Returns a sequence of one single instance containing the given source.</returns>
		public static IEnumerable<T> ToEnumerable<T>(this T source)
		{
			yield return source;
		}

		/// <summary>
		/// Converts the given instance to an <see cref="Opt{T}"/> instance.
		///  - If null then <see cref="Opt"/><c>.</c><see cref="Opt.None{T}"/> is returned.
		///  - else <see cref="Opt"/><c>.</c><see cref="Opt.Some{T}(T)"/> is returned.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="obj">The current source instance.</param>
		/// <returns>Returns an <see cref="Opt{T}"/> instance.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static Opt<T> ToOpt<T>(this T obj)
		{
			return Opt.From(obj);
		}

		/// <summary>
		/// Converts the given instance to an <see cref="Opt{T}"/> instance.
		///  - If null then <see cref="Opt"/><c>.</c><see cref="Opt.None{T}"/> is returned.
		///  - else <see cref="Opt"/><c>.</c><see cref="Opt.Some{T}(T)"/> is returned.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="obj">The current source instance.</param>
		/// <returns>Returns an <see cref="Opt{T}"/> instance.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static Opt<T> ToOpt<T>(this Opt<T> obj)
		{
			return Opt.From(obj);
		}

		/// <summary>
		/// Converts the given instance to an <see cref="Opt{T}"/> instance.
		///  - If null then <see cref="Opt"/><c>.</c><see cref="Opt.None{T}"/> is returned.
		///  - else <see cref="Opt"/><c>.</c><see cref="Opt.Some{T}(T)"/> is returned.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="obj">The current source instance.</param>
		/// <returns>Returns an <see cref="Opt{T}"/> instance.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static Opt<T> ToOpt<T>(this T? obj)
			where T : struct
		{
			return Opt.From(obj);
		}

		/// <summary>
		/// Converts the given value type <paramref name="value"/> to a nullable value type of the same type and returns it.
		/// </summary>
		/// <typeparam name="T">The value type of the <paramref name="value"/> and the nullable return value type.</typeparam>
		/// <param name="value">The value to convert to a nullable value type.</param>
		/// <returns>Returns a nullable value type of the same type as the given <paramref name="value"/>.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static T? ToNullable<T>(this T value)
			where T : struct
		{
			return value;
		}

		/// <summary>
		/// Converts the given source <paramref name="toRef"/> to a weak referenced variant.
		/// </summary>
		/// <typeparam name="T">The generic parameter to weak convert.</typeparam>
		/// <param name="toRef">The source ref to convert.</param>
		/// <returns>Returns a weak variant of the source <paramref name="toRef"/>.</returns>
		public static Ranorex.Common.Types.WeakReference<T> ToWeakRef<T>(this T toRef)
			where T : class
		{
			return new Ranorex.Common.Types.WeakReference<T>(toRef);
		}
	}
}
