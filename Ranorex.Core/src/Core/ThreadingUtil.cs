/*
 * Implements IThreadingUtil with main-thread checks whose public methods have empty bodies, so
 * calling them has no effect.
 */
using System.Diagnostics;
using System.Threading;

namespace Ranorex.Core
{
	internal class ThreadingUtil : IThreadingUtil
	{
		/// <summary>
		/// -1 means no thread id has been recorded.
		/// </summary>
		private int mainThreadId = -1;

		public bool DisableThreadCheck;

		public void DebugRegisterMainThread()
		{
		}

		public void DebugAssertNotMainThread()
		{
		}

		public void DebugAssertMainThread()
		{
		}

		/// <summary>
		/// Calls to this method are compiled only when DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void DebugRegisterMainThreadInternal()
		{
			mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
		}

		[Conditional("DEBUG")]
		private void DebugAssertNotMainThreadInternal()
		{
		}

		[Conditional("DEBUG")]
		private void DebugAssertMainThreadInternal()
		{
		}
	}
}
