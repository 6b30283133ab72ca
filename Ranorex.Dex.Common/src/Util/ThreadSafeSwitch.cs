using System.Threading;

namespace Ranorex.Dex.Common.Util
{
	/// <summary>
	/// A flag that only one thread at a time can switch on.
	/// </summary>
	public sealed class ThreadSafeSwitch
	{
		private int state;

		/// <summary>
		/// Switches on; returns whether it was on already.
		/// </summary>
		public bool TestAndSet()
		{
			return Interlocked.Exchange(ref state, 1) == 1;
		}

		public void Reset()
		{
			Interlocked.Exchange(ref state, 0);
		}
	}
}
