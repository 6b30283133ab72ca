/*
 * Disposes a fixed set of resources together, in the order given; null entries are skipped and a
 * null array disposes nothing.
 */
using System;
using System.Linq;

namespace Ranorex.Common.Flow
{
	public sealed class AggregateDisposable : IDisposable
	{
		private static readonly IDisposable[] Empty = new IDisposable[0];

		private readonly IDisposable[] many;

		public AggregateDisposable(params IDisposable[] many)
		{
			this.many = many != null ? many.ToArray() : Empty;
		}

		public void Dispose()
		{
			for (var i = 0; i < many.Length; i++)
			{
				many[i]?.Dispose();
			}
		}
	}
}
