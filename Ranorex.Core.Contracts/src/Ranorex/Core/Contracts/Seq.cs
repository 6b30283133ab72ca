using System;
using System.Collections.Generic;

namespace Ranorex.Core.Contracts
{
	public static class Seq
	{
		public static IEnumerable<T> FromValue<T>(T value)
		{
			return new[] { value };
		}

		/// <summary>The seed, then next of it, and so on until next gives null.</summary>
		public static IEnumerable<T> Unfold<T>(T seed, Func<T, T> next) where T : class
		{
			for (var current = seed; current != null; current = next(current))
				yield return current;
		}

		/// <summary>The seed, then next of it, and so on until next gives no value.</summary>
		public static IEnumerable<T> Unfold<T>(T? seed, Func<T, T?> next) where T : struct
		{
			for (var current = seed; current.HasValue; current = next(current.Value))
				yield return current.Value;
		}
	}
}
