using System;

namespace Ranorex.Core
{
	/// <summary>
	/// Denotes the scope where a resolution is executed from a user, i.e. interactively.
	/// This is the case when someone uses Spy or Inspect to visualize Elements.
	/// </summary>
	internal sealed class InteractiveResolutionScope : System.IDisposable
	{
		[ThreadStatic]
		private static int depth;

		public static bool IsInteractive => depth > 0;

		public InteractiveResolutionScope()
		{
			depth++;
		}

		private bool disposed;
		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			disposed = true;

			if (depth > 0)
			{
				depth--;
			}
		}
	}
}
