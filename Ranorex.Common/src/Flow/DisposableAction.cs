/*
 * Runs a stored action each time Dispose is called, so disposing twice runs it twice.
 */
using System;
using JetBrains.Annotations;

namespace Ranorex.Common.Flow
{
	public sealed class DisposableAction : IDisposable
	{
		public DisposableAction(Action onDispose)
		{
			this.onDispose = onDispose;
		}

		/// <summary>
		/// Each read builds a new no-op instance.
		/// </summary>
		[PublicAPI]
		public static IDisposable Empty => new DisposableAction(() => { });

		public void Dispose()
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (this != null)
			{
				onDispose();
			}
		}

		private readonly Action onDispose;
	}
}
