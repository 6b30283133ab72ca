using System;
using JetBrains.Annotations;

namespace Ranorex.Common.Flow
{
	[PublicAPI]
	public static class Disposable
	{
		/// <summary>
		/// Use this object to gather multiple disposable resources to only use a single using block instead of nested using blocks.
		/// </summary>
		[PublicAPI]
		public static IDisposable From(params IDisposable[] values)
		{
			// Elements are disposed in argument order, and null elements are skipped.
			return new AggregateDisposable(values);
		}

		/// <summary>
		/// Creates a disposable object that invokes the specified action when disposed.
		/// </summary>
		/// <param name="action">Action to run during the Dispose call.</param>
		/// <returns>The disposable object that runs the given action upon disposal.</returns>
		[PublicAPI]
		public static IDisposable From(Action action)
		{
			// The action runs on every Dispose call, not only the first.
			return new DisposableAction(action);
		}
	}
}
